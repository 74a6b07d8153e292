/*
 * Builds the layout model for container report items, which are rectangles or subreports. It sizes
 * a container from the child items whose ContainerModel is this instance and splits the result
 * into per-page heights and widths for the Normal, Print and Flow view modes. UpdateGaps records
 * the empty margin below and right of the children, and that margin is added back whenever the
 * content is measured. In Print mode, UpdateHeight iterates over the PrintPageWidths list, which
 * UpdateWidth fills, so UpdateWidth has to run first. GetEvalItems and SetEvalItems move the page
 * lists to and from a ContainerEvaluationItems snapshot, and the remaining helpers turn border and
 * background-image styles into expression keys and evaluate them back into values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.RDL.Layout;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Container model shared by RectangleModel and SubReportModel; GetModel and
    /// DisposeReportItemObj branch on ModelType and cast this instance to the matching subclass.
    /// </summary>
    [JsonObject]
    internal class ContainerItemModel : ReportItemModeler
    {
        /// <summary>
        /// Hands the five page lists over to the evaluation item and then clears them here, so
        /// afterwards only the evaluation item references them; SetEvalItems puts them back.
        /// </summary>
        public override void GetEvalItems(ReportItemEvaluationItems evalitem)
        {
            // A null evaluation item is ignored and nothing is copied or cleared.
            if (evalitem == null)
                return;
            // The cast expects a ContainerEvaluationItems, such as the one
            // GetReportItemEvaluationItems creates.
            ContainerEvaluationItems containerevalitem = evalitem as ContainerEvaluationItems;
            base.GetEvalItems(containerevalitem);

            // A hidden container publishes no page sizes, so the evaluation item receives nulls.
            if (Hidden)
            {
                PageSizes = null;
                PageWidths = null;
                PrintPageSizes = null;
                PrintPageWidths = null;
                FlowPageSizes = null;
            }

            containerevalitem.PageSizes = PageSizes;
            containerevalitem.PageWidths = PageWidths;
            containerevalitem.PrintPageSizes = PrintPageSizes;
            containerevalitem.PrintPageWidths = PrintPageWidths;
            containerevalitem.FlowPageSizes = FlowPageSizes;

            // Clearing after the copy leaves the model without its lists until SetEvalItems
            // restores them.
            PageSizes = null;
            PageWidths = null;
            PrintPageSizes = null;
            PrintPageWidths = null;
            FlowPageSizes = null;
        }

        /// <summary>
        /// Restores the page lists from a snapshot taken by GetEvalItems; the base state is
        /// restored before the Hidden check.
        /// </summary>
        public override void SetEvalItems(ReportItemEvaluationItems evalitem)
        {
            if (evalitem == null)
                return;
            ContainerEvaluationItems containerEvalitem = evalitem as ContainerEvaluationItems;
            base.SetEvalItems(containerEvalitem);

            // A hidden container keeps its lists as they are, which after GetEvalItems means null.
            if (Hidden)
                return;

            PageSizes = containerEvalitem.PageSizes;
            PageWidths = containerEvalitem.PageWidths;
            PrintPageSizes = containerEvalitem.PrintPageSizes;
            PrintPageWidths = containerEvalitem.PrintPageWidths;
            FlowPageSizes = containerEvalitem.FlowPageSizes;
        }

        /// <summary>
        /// Besides building the snapshot, this also clears the model's own page lists as a side
        /// effect of GetEvalItems.
        /// </summary>
        public override ReportItemEvaluationItems GetReportItemEvaluationItems()
        {
            ReportItemEvaluationItems containerItemModel = new ContainerEvaluationItems();
            GetEvalItems(containerItemModel);
            return containerItemModel;
        }

        /// <summary>
        /// BottomGap and RightGap hold the space between the lowest and rightmost direct child and
        /// the container's bottom and right edges; UpdateGaps sets them. Newtonsoft.Json includes
        /// these internal properties because of their JsonProperty attributes.
        /// </summary>
        [JsonProperty]
        internal double BottomGap { get; set; }
        [JsonProperty]
        internal double RightGap { get; set; }
        /// <summary>
        /// Per-page heights from UpdateHeight: PageSizes for Normal, PrintPageSizes for Print and
        /// FlowPageSizes for Flow; GetPageInfo returns the list for a mode.
        /// </summary>
        [JsonProperty]
        internal List<ReportPageInfo> PageSizes { get; set; }
        /// <summary>
        /// Set by UpdateWidth for every mode except Print to a single entry holding the container's
        /// full width.
        /// </summary>
        [JsonProperty]
        internal List<double> PageWidths { get; set; }
        [JsonProperty]
        internal List<ReportPageInfo> PrintPageSizes { get; set; }
        /// <summary>
        /// Set by UpdateWidth in Print mode to one width per horizontal page; UpdateHeight emits
        /// one page entry per width here for each vertical page.
        /// </summary>
        [JsonProperty]
        internal List<double> PrintPageWidths { get; set; }
        [JsonProperty]
        internal List<ReportPageInfo> FlowPageSizes { get; set; }

        internal ContainerItemModel()
        {

        }

        /// <summary>
        /// Creates a fresh RectangleModel or SubReportModel, passes it to UpdateModel, assigns it
        /// the type-specific members and gaps of this instance, then calls UpdateModel on it again.
        /// </summary>
        public override IReportItemModeler GetModel()
        {
            ContainerItemModel cItemModel = null;

            if (ModelType == ModelType.RectangleModel)
            {
                RectangleModel rItemModeler = new RectangleModel();
                UpdateModel(rItemModeler);

                // The rectangle expression properties are assigned from this instance to the copy.
                rItemModeler.rectItemExpPro = (this as RectangleModel).rectItemExpPro;
                cItemModel = rItemModeler;
            }
            else if (ModelType == ModelType.SubReportModel)
            {
                SubReportModel subReportModeler = new SubReportModel();
                UpdateModel(subReportModeler);

                // The subreport definition, its report model and its expression member are
                // assigned from this instance to the copy.
                subReportModeler.SubReport = (this as SubReportModel).SubReport;
                subReportModeler.SubreportReportModel = (this as SubReportModel).SubreportReportModel;
                subReportModeler.subReportItemExp = (this as SubReportModel).subReportItemExp;
                cItemModel = subReportModeler;
            }

            cItemModel.RightGap = RightGap;
            cItemModel.BottomGap = BottomGap;
            UpdateModel(cItemModel);
            return cItemModel;
        }

        /// <summary>
        /// Drops the type-specific references and PageModelFactory before letting the base class
        /// release its own state.
        /// </summary>
        public override void DisposeReportItemObj()
        {
            if (ModelType == ModelType.RectangleModel)
            {
                (this as RectangleModel).rectItemExpPro = null;
            }
            else if (ModelType == ModelType.SubReportModel)
            {
                (this as SubReportModel).SubReport = null;
                (this as SubReportModel).SubreportReportModel = null;
            }

            PageModelFactory = null;
            base.DisposeReportItemObj();
        }

        public override void DisposeEvalObjects()
        {
            base.DisposeEvalObjects();

        }

        /// <summary>
        /// A true result from the base means it already handled the item; otherwise the child
        /// collection is updated too, and the method always reports true.
        /// </summary>
        public override bool UpdateSize()
        {
            // Update child items (textbox,tablix,container(rect,sumod)) within the container.
            if (base.UpdateSize())
                return true;

            if (ReportItemModelers != null)
                ReportItemModelers.UpdateSize();

            return true;
        }

        /// <summary>
        /// Measures how far the direct children extend in one direction. In a height call with
        /// start 100, a child at Top 10 reporting 50 gives a candidate of 10+100+50=160, so Value
        /// becomes 160-100=60. That value then gets BottomGap added, or is stretched up to Height
        /// when ConsumeContainerWhitespace is set.
        /// </summary>
        public override bool UpdatePageBreak(PageBreakInfo breakInfo, bool isWidthCall, double start, ReportItemViewMode layoutMode)
        {
            if (base.UpdatePageBreak(breakInfo, isWidthCall, start, layoutMode))
                return true;
            // Value is reset so that only this container's measurement is returned.
            breakInfo.Value = 0;

            if (ReportItemModelers != null)
            {
                double maxHeight = 0;
                double maxWidth = 0;
                // Only direct children count; the collection can also hold items whose
                // ContainerModel is another container.
                foreach (IReportItemModeler item in ReportItemModelers.Where(item => item.ContainerModel == this))
                {
                    // Each child fills its own PageBreakInfo so that its value does not mix with
                    // the container's.
                    PageBreakInfo subBreakInfo = new PageBreakInfo();
                    item.UpdatePageBreak(subBreakInfo, isWidthCall, start + item.Top, layoutMode);
                    // The container has a break if any child reports one or if any child's own
                    // PageBreak is Start or StartAndEnd.
                    if (subBreakInfo.HasBreak)
                        breakInfo.HasBreak = true;
                    else if (item.PageBreak == BreakLocation.StartAndEnd || item.PageBreak == BreakLocation.Start)
                        breakInfo.HasBreak = true;
                    // Children reporting zero or less do not move the far edge.
                    if (subBreakInfo.Value > 0)
                    {
                        if (isWidthCall)
                        {
                            if ((item.Left + start + subBreakInfo.Value) > maxWidth)
                                maxWidth = item.Left + start + subBreakInfo.Value;
                        }
                        else if ((item.Top + start + subBreakInfo.Value) > maxHeight)
                            maxHeight = item.Top + start + subBreakInfo.Value;
                    }
                }
                if (isWidthCall)
                {
                    breakInfo.Value = maxWidth - start;
                    // With ConsumeContainerWhitespace the result is raised to at least Width and
                    // no gap is added; otherwise RightGap is always appended.
                    if (Model.ConsumeContainerWhitespace)
                    {
                        double align = Width - breakInfo.Value;
                        if (align > 0)
                            breakInfo.Value += align;
                    }
                    else
                        breakInfo.Value += RightGap;
                }
                else
                {
                    breakInfo.Value = maxHeight - start;
                    // Same rule vertically: stretch to Height when consuming whitespace, else
                    // append BottomGap.
                    if (Model.ConsumeContainerWhitespace)
                    {
                        double align = Height - breakInfo.Value;
                        if (align > 0)
                            breakInfo.Value += align;
                    }
                    else
                        breakInfo.Value += BottomGap;
                }
            }
            else
            {
                // With no child collection the extent is just the recorded gap.
                if (isWidthCall)
                    breakInfo.Value = RightGap;
                else
                    breakInfo.Value = BottomGap;
            }
            return true;
        }

        /// <summary>
        /// Computes the container's actual height and its per-page heights for one view mode, then
        /// stores them in that mode's list. The list is cleared first, so it stays null when the
        /// base call handles the item.
        /// </summary>
        public override bool UpdateHeight(double firstPageHeight, LayoutReportItemModel locationInfo, double preferredHeight, ReportItemViewMode itemViewMode)
        {
            if (itemViewMode == ReportItemViewMode.Flow)
                FlowPageSizes = null;
            else if (itemViewMode == ReportItemViewMode.Normal)
                PageSizes = null;
            else
                PrintPageSizes = null;

            if (base.UpdateHeight(firstPageHeight, locationInfo, preferredHeight, itemViewMode))
                return true;

            List<ReportPageInfo> pages = new List<ReportPageInfo>();
            // ActualHeight is rebuilt from zero in each of the paths below.
            locationInfo.ActualHeight = 0;
            var roundMeasures = Model.RoundLayoutMeasures;
            bool isHasSubReportItem = false;

            // A subreport with a NoRowItemModel keeps its designed Height instead of measuring
            // children.
            if (ModelType == ModelType.SubReportModel && (this as SubReportModel).NoRowItemModel != null)
            {
                isHasSubReportItem = true;
                locationInfo.ActualHeight = Height;
            }

            // Only the Print branch reads this, where it is the PrintPageWidths list from
            // UpdateWidth; that list must be filled before a Print call.
            List<double> pagewidths = itemViewMode == ReportItemViewMode.Normal ? PageWidths : PrintPageWidths;

            if (ReportItemViewMode.Print == itemViewMode)
            {
                if (!isHasSubReportItem)
                {
                    double maxHeight = 0;
                    if (ReportItemModelers != null)
                    {
                        foreach (IReportItemModeler ritem in ReportItemModelers.Where(item => item.ContainerModel == this))
                        {
                            double ractualMaxHeight = 0;
                            List<ReportPageInfo> rPS = ritem.GetPageInfo(itemViewMode);
                            // A child without a column count is treated as spanning one horizontal
                            // page.
                            int cnt = ritem.PrintPageColumnCount == 0 ? 1 : ritem.PrintPageColumnCount;
                            if (rPS != null && rPS.Count > 0 && rPS.Last() != null)
                            {
                                // rPS.Count / cnt is the number of vertical pages the child spans,
                                // because each vertical page holds one entry per column. With
                                // LayoutPageTopNumber 2, 6 entries, 2 columns, preferredHeight 500
                                // and a last page of 120, the bottom is (2+3-1)*500+120=2120,
                                // measured from the start of page 0.
                                ractualMaxHeight = (ritem.LayoutPageTopNumber + rPS.Count / cnt - 1) * preferredHeight + rPS.Last().Height;
                                // On a single vertical page the entry height starts at the child's
                                // top, so the child's ActualTop is added to reach its bottom.
                                if (rPS.Count / cnt == 1)
                                    ractualMaxHeight += ritem.PrintPageInfo.ActualTop;
                            }
                            else
                                ractualMaxHeight = ((ritem.LayoutPageTopNumber) * preferredHeight) + ritem.PrintPageInfo.ActualTop + ritem.PrintPageInfo.ActualHeight;

                            maxHeight = ractualMaxHeight > maxHeight ? ractualMaxHeight : maxHeight;
                        }
                    }
                    if (maxHeight > 0)
                    {
                        // Converts the absolute bottom into a height relative to the container.
                        // For example, 2120 with LayoutPageTopNumber 1, preferredHeight 500 and
                        // ActualTop 40 gives 2120-500-40=1580.
                        double toAlign = maxHeight - (LayoutPageTopNumber * preferredHeight) - locationInfo.ActualTop;
                        locationInfo.ActualHeight = toAlign;
                        // Whitespace is consumed only once the content already passes Height minus
                        // BottomGap; the height is then raised to Height if it is shorter, without
                        // a gap. Otherwise BottomGap is added.
                        if (Model.ConsumeContainerWhitespace && toAlign > (Height - BottomGap))
                        {
                            double align = Height - toAlign;
                            if (align > 0)
                                locationInfo.ActualHeight += align;
                        }
                        else
                            locationInfo.ActualHeight += BottomGap;
                    }
                    else
                        locationInfo.ActualHeight = BottomGap;
                }

                locationInfo.ActualHeight = ReportUtil.GetRoundValue(roundMeasures, locationInfo.ActualHeight, 0);

                // Pages after the first get the full preferred height.
                var leftheight = preferredHeight;

                int pageDifference = 0;
                double pageheight = locationInfo.ActualHeight;
                bool eachpagewidth_sizeUpdated = false;
                bool pageheight_sizeUpdated = false;
                // Splits the height into page rows, with the first row limited by firstPageHeight
                // and later rows by preferredHeight, and adds one entry per page width per row.
                // For example, 1300 with firstPageHeight 400 and preferredHeight 500 yields rows
                // of 400, 500 and 400.
                while (!eachpagewidth_sizeUpdated)
                {
                    if (!pageheight_sizeUpdated)
                    {
                        foreach (var eachpagewidth in pagewidths)
                        {
                            pages.Add(new ReportPageInfo()
                            {
                                Height = firstPageHeight < pageheight ? firstPageHeight : pageheight,
                                Width = eachpagewidth,
                                PageName = Model.GroupPageNames == null ? null : Model.GroupPageNames.Count > 0 && Model.GroupPageNames.Count > pageDifference ? Model.GroupPageNames[pageDifference] : Model.GroupPageNames.LastOrDefault()
                            });
                            pageDifference = pageDifference + 1;
                        }
                        // A height that fits within firstPageHeight, including an exact fit, ends
                        // the split after the first row.
                        if (pageheight > firstPageHeight)
                            pageheight = pageheight - firstPageHeight;
                        else
                            eachpagewidth_sizeUpdated = true;
                        pageheight_sizeUpdated = true;
                    }
                    else
                    {
                        var height = leftheight;
                        // The row that can hold the remainder is the last one and gets only the
                        // remaining height.
                        if (pageheight <= leftheight)
                        {
                            eachpagewidth_sizeUpdated = true;
                            height = pageheight;
                        }

                        foreach (var eachpagewidth in pagewidths)
                        {
                            pages.Add(new ReportPageInfo()
                            {
                                Height = height,
                                Width = eachpagewidth,
                                PageName = Model.GroupPageNames == null ? null : Model.GroupPageNames.Count > 0 && Model.GroupPageNames.Count > pageDifference ? Model.GroupPageNames[pageDifference] : Model.GroupPageNames.LastOrDefault(),
                            });
                            pageDifference = pageDifference + 1;
                        }
                        pageheight = pageheight - leftheight;
                    }

                }
            }
            else if (ReportItemModelers == null || ReportItemModelers.Count == 0 || isHasSubReportItem)
            {
                locationInfo.ActualHeight = ReportUtil.GetRoundValue(roundMeasures, Height, 0);
                pages.Add(new ReportPageInfo()
                {
                    Height = Height,
                    Width = locationInfo.ActualWidth
                });
            }
            else
            {
                // Emits one entry per layout page from the container's top page through the last
                // page any direct child reaches. count is never negative because GetMaxPageNumber
                // starts from LayoutPageTopNumber, so at least one page is always added.
                int maxpageIndex = GetMaxPageNumber(itemViewMode);
                int count = maxpageIndex - LayoutPageTopNumber;
                for (int i = 0; i <= count; i++)
                {
                    IReportItemModeler lastReItem;
                    double actualMaxHeight = GetMaximumHeight(LayoutPageTopNumber + i, ReportItemModelers, itemViewMode, out lastReItem);
                    // If top container page having item, remove container top as page height starts from item top	
                    if (i == 0)
                        actualMaxHeight -= locationInfo.ActualTop;
                    // The total accumulates rounded page heights, while each page entry keeps the
                    // unrounded height.
                    locationInfo.ActualHeight += ReportUtil.GetRoundValue(roundMeasures, actualMaxHeight, 0);
                    pages.Add(new ReportPageInfo()
                    {
                        Height = actualMaxHeight,
                        Width = locationInfo.ActualWidth,
                        PageName = Model.GroupPageNames == null ? null : Model.GroupPageNames.Count > 0 && Model.GroupPageNames.Count > i ? Model.GroupPageNames[i] : Model.GroupPageNames.LastOrDefault()
                    });
                }

                // Applies trailing space with the same rule as the Print path. With Height 800 and
                // BottomGap 50, content of 700 gets +50; content of 780 exceeds 750, so it gets
                // +20 to reach 800, and the amount is never negative.
                double toAlign = 0;
                if (Model.ConsumeContainerWhitespace && locationInfo.ActualHeight > (Height - BottomGap))
                {
                    toAlign = Height - locationInfo.ActualHeight;
                    if (toAlign < 0)
                        toAlign = 0;
                }
                else
                    toAlign += BottomGap;
                locationInfo.ActualHeight += toAlign;
                // The extra space goes only to the last page entry.
                pages.Last().Height += toAlign;
                locationInfo.ActualHeight = ReportUtil.GetRoundValue(roundMeasures, locationInfo.ActualHeight, 0);
            }

            // TotalPages is taken before an empty list is turned into null.
            locationInfo.TotalPages = pages.Count;
            if (pages != null && pages.Count == 0)
                pages = null;

            // The list is stored under the mode that GetPageInfo maps it from.
            if (itemViewMode == ReportItemViewMode.Print)
                PrintPageSizes = pages;
            else if (itemViewMode == ReportItemViewMode.Normal)
                PageSizes = pages;
            else
                FlowPageSizes = pages;
            return true;

        }

        /// <summary>
        /// Computes the container's actual width. Every mode except Print stores that width as the
        /// single PageWidths entry and returns. Print measures across horizontal pages and splits
        /// the width into PrintPageWidths, whose count becomes PrintPageColumnCount.
        /// </summary>
        public override bool UpdateWidth(double firstPageWidth, LayoutReportItemModel locationInfo, double preferredWidth, ReportItemViewMode itemViewMode)
        {
            if (base.UpdateWidth(firstPageWidth, locationInfo, preferredWidth, itemViewMode))
                return true;
            bool isHasSubReportItem = false;

            if (ModelType == ModelType.SubReportModel && (this as SubReportModel).NoRowItemModel != null)
            {
                isHasSubReportItem = true;
            }

            if (ReportItemViewMode.Print != itemViewMode)
            {
                if (!isHasSubReportItem)
                {
                    double maxwidth = 0;

                    if (ReportItemModelers != null && ReportItemModelers.Count > 0)
                    {
                        foreach (IReportItemModeler ritem in ReportItemModelers.Where(item => item.ContainerModel == this))
                        {
                            double actualMaxWidth = 0;
                            // Normal mode reads each child's PageInfo and Flow mode reads its
                            // FlowLayoutInfo.
                            if (itemViewMode == ReportItemViewMode.Normal)
                                actualMaxWidth = ritem.PageInfo.ActualLeft + ritem.PageInfo.ActualWidth;
                            else
                                actualMaxWidth = ritem.FlowLayoutInfo.ActualLeft + ritem.FlowLayoutInfo.ActualWidth;
                            maxwidth = actualMaxWidth > maxwidth ? actualMaxWidth : maxwidth;
                        }
                    }
                    if (maxwidth > 0)
                    {
                        // The right edge is converted to a width relative to the container's own
                        // ActualLeft.
                        locationInfo.ActualWidth = maxwidth - locationInfo.ActualLeft;

                        // Same whitespace rule as for heights: stretch to Width, without a gap,
                        // only once the content passes Width minus RightGap; otherwise add
                        // RightGap.
                        if (Model.ConsumeContainerWhitespace && locationInfo.ActualWidth > (Width - RightGap))
                        {
                            double align = Width - locationInfo.ActualWidth;
                            if (align > 0)
                                locationInfo.ActualWidth += align;
                        }
                        else
                            locationInfo.ActualWidth += RightGap;
                    }
                    else
                        locationInfo.ActualWidth = RightGap;
                }
                // A subreport with a NoRowItemModel skips measuring and keeps its existing
                // ActualWidth, which is only rounded here.
                locationInfo.ActualWidth = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, locationInfo.ActualWidth, 0);
                PageWidths = new List<double>();
                PageWidths.Add(locationInfo.ActualWidth);
                return true;
            }
            // Print mode measures absolute right edges across page columns. A child at
            // LayoutPageLeftNumber 1 with two widths, the last 300, and preferredWidth 600 ends at
            // (1+2-1)*600+300=1500.
            if (!isHasSubReportItem)
            {
                double maxwidth = 0;
                if (ReportItemModelers != null)
                {
                    foreach (IReportItemModeler ritem in ReportItemModelers.Where(item => item.ContainerModel == this))
                    {
                        double ractualMaxWidth = 0;
                        List<double> rPS = ritem.GetPageWidths(itemViewMode); // pages created even for one page width - so all item are should have this pages.
                        if (rPS != null)
                        {
                            ractualMaxWidth = ((ritem.LayoutPageLeftNumber) + rPS.Count - 1) * preferredWidth + rPS.Last();
                            // With a single width the entry starts at the child's left edge, so
                            // its ActualLeft is added.
                            if (rPS.Count == 1)
                                ractualMaxWidth += ritem.PrintPageInfo.ActualLeft;
                        }
                        else
                            ractualMaxWidth = ritem.LayoutPageLeftNumber * preferredWidth + ritem.PrintPageInfo.ActualLeft + ritem.PrintPageInfo.ActualWidth;

                        maxwidth = ractualMaxWidth > maxwidth ? ractualMaxWidth : maxwidth;
                    }
                }
                if (maxwidth > 0)
                {
                    // Removes the container's own offset. Continuing the example, a container with
                    // LayoutPageLeftNumber 1 and ActualLeft 20 gets 1500-(20+600)=880.
                    locationInfo.ActualWidth = maxwidth - (locationInfo.ActualLeft + (LayoutPageLeftNumber * preferredWidth));

                    // Unlike the non-Print branch, Print stretches to Width whenever whitespace is
                    // consumed, with no comparison against Width minus RightGap.
                    if (Model.ConsumeContainerWhitespace)
                    {
                        double toAlign = Width - locationInfo.ActualWidth;
                        if (toAlign > 0)
                            locationInfo.ActualWidth += toAlign;
                    }
                    else
                        locationInfo.ActualWidth += RightGap;
                }
                else
                    locationInfo.ActualWidth = RightGap;

                locationInfo.ActualWidth = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, locationInfo.ActualWidth, 0);
            }

            if (ReportItemViewMode.Print == itemViewMode)
            {
                var leftwidth = preferredWidth;

                // A NaN first-page width means there is no first-page limit, so the whole width
                // forms one entry.
                bool isFirstPageWidthAvailbale = !(Double.IsNaN(firstPageWidth));
                List<double> pagewidths = new List<double>();

                if (itemViewMode == ReportItemViewMode.Normal)
                    PageWidths = pagewidths;
                else
                    PrintPageWidths = pagewidths;

                // totalwidth is the rounded actual width computed above, or the existing width for
                // a subreport with a NoRowItemModel.
                var totalwidth = locationInfo.ActualWidth;

                if (!isFirstPageWidthAvailbale || (isFirstPageWidthAvailbale && totalwidth <= firstPageWidth))
                    pagewidths.Add(totalwidth);
                else
                {
                    // Splits the width into columns: the first is firstPageWidth and later ones
                    // are preferredWidth, with the remainder in the last. For example, 1500 with
                    // firstPageWidth 500 and preferredWidth 600 yields 500, 600 and 400.
                    bool eachpagewidth_sizeUpdated = false;
                    bool totalwidth_sizeUpdated = false;
                    while (!eachpagewidth_sizeUpdated)
                    {
                        var width = leftwidth;
                        if (!totalwidth_sizeUpdated)
                        {
                            width = firstPageWidth;
                            totalwidth -= firstPageWidth;
                            totalwidth_sizeUpdated = true;
                        }
                        else
                        {
                            // A remainder no wider than a full page, including an exact fit, is
                            // the last column.
                            if (totalwidth <= leftwidth)
                            {
                                eachpagewidth_sizeUpdated = true;
                                width = totalwidth;
                            }
                            totalwidth -= leftwidth;
                        }
                        pagewidths.Add(width);
                    }
                }
                // UpdateHeight reads this count on child items to turn their page-entry count into
                // a number of vertical pages.
                PrintPageColumnCount = pagewidths.Count;
            }
            return true;
        }

        /// <summary>
        /// Any mode other than Flow or Normal gets the Print list.
        /// </summary>
        public override List<ReportPageInfo> GetPageInfo(ReportItemViewMode updateMode)
        {
            if (updateMode == ReportItemViewMode.Flow)
                return FlowPageSizes;
            else if (updateMode == ReportItemViewMode.Normal)
                return PageSizes;
            return PrintPageSizes;
        }

        /// <summary>
        /// Only Print widths live in this class; other modes defer to the base implementation.
        /// </summary>
        public override List<Double> GetPageWidths(ReportItemViewMode updateMode)
        {
            if (updateMode == ReportItemViewMode.Print)
                return PrintPageWidths;
            return base.GetPageWidths(updateMode);

        }

        /// <summary>
        /// Returns the lowest bottom edge among the direct children on one absolute layout page and
        /// reports which child has it. It returns 0 with a null lastReportItem when no child
        /// reaches that page. UpdateHeight calls it only for Normal and Flow.
        /// </summary>
        public double GetMaximumHeight(int layoutPageNumber, ReportModelContentCollection newPageModelContentCollection, ReportItemViewMode updateMode, out IReportItemModeler lastReportItem)
        {
            double maximumHeight = 0;
            lastReportItem = null;
            if (newPageModelContentCollection != null)
            {
                foreach (IReportItemModeler rItemModel in newPageModelContentCollection.Where(itemModel => itemModel.ContainerModel == this))
                {
                    double currentitemheight = 0;
                    List<ReportPageInfo> pageSizes = rItemModel.GetPageInfo(updateMode);
                    // The page total comes from FlowLayoutInfo in Flow mode and from PageInfo
                    // otherwise.
                    int tP = updateMode == ReportItemViewMode.Flow ? rItemModel.FlowLayoutInfo.TotalPages : rItemModel.PageInfo.TotalPages;
                    // Handles children with more than one page entry whose page range covers this
                    // page. A child starting on page 3 with 4 pages covers pages 3 to 6, so page 5
                    // reads entry index 2.
                    if (pageSizes != null && pageSizes.Count > 1 && rItemModel.LayoutPageTopNumber <= layoutPageNumber && (rItemModel.LayoutPageTopNumber + tP - 1) >= layoutPageNumber)
                    {
                        int collectionPageNumber = layoutPageNumber - rItemModel.LayoutPageTopNumber;
                        if (pageSizes[collectionPageNumber] != null)
                            currentitemheight = pageSizes[collectionPageNumber].Height;
                        // Only a child's first page adds its ActualTop, since later page heights
                        // start at the page top.
                        if (collectionPageNumber == 0)
                        {
                            if (updateMode == ReportItemViewMode.Normal)
                                currentitemheight += rItemModel.PageInfo.ActualTop;
                            else if (updateMode == ReportItemViewMode.Flow)
                                currentitemheight += rItemModel.FlowLayoutInfo.ActualTop;
                        }
                    }
                    else if (layoutPageNumber == rItemModel.LayoutPageTopNumber)
                    {
                        if (updateMode == ReportItemViewMode.Normal)
                            currentitemheight = rItemModel.PageInfo.ActualTop + rItemModel.PageInfo.ActualHeight;
                        else if (updateMode == ReportItemViewMode.Flow)
                            currentitemheight = rItemModel.FlowLayoutInfo.ActualTop + rItemModel.FlowLayoutInfo.ActualHeight;
                    }

                    // The strict comparison keeps the first child found when two children tie.
                    if (currentitemheight > maximumHeight)
                    {
                        maximumHeight = currentitemheight;
                        lastReportItem = rItemModel;
                    }
                }
            }
            return maximumHeight;
        }
        /// <summary>
        /// Finds the last layout page reached by any direct child, reading FlowLayoutInfo unless
        /// the mode is Normal. A child with TotalPages 0 counts only its top page, and the result
        /// is never below the container's own top page.
        /// </summary>
        private int GetMaxPageNumber(ReportItemViewMode updateMode)
        {
            int maxpageno = LayoutPageTopNumber;

            if (ReportItemModelers != null)
            {
                foreach (IReportItemModeler ritem in ReportItemModelers.Where(item => item.ContainerModel == this))
                {
                    LayoutReportItemModel rPS = ritem.FlowLayoutInfo;
                    if (updateMode == ReportItemViewMode.Normal)
                        rPS = ritem.PageInfo;
                    if (rPS.TotalPages > 0)
                        maxpageno = (ritem.LayoutPageTopNumber + rPS.TotalPages - 1) > maxpageno ? (ritem.LayoutPageTopNumber + rPS.TotalPages - 1) : maxpageno;
                    else
                        maxpageno = ritem.LayoutPageTopNumber > maxpageno ? ritem.LayoutPageTopNumber : maxpageno;
                }
            }
            return maxpageno;
        }

        /// <summary>
        /// A subreport copies its body gaps from its report model. Any other container takes the
        /// smallest distance from a direct child to its bottom or right edge. For example, Height
        /// 100 with child bottoms at 60 and 85 gives BottomGap 15.
        /// </summary>
        internal void UpdateGaps()
        {
            if (this is SubReportModel)
            {
                BottomGap = (this as SubReportModel).SubreportReportModel.BodyBottomGap;
                RightGap = (this as SubReportModel).SubreportReportModel.BodyRightGap;
            }
            else
            {
                // Without any children the gaps are the full Height and Width.
                BottomGap = Height;
                RightGap = Width;
                if (ReportItemModelers != null && ReportItemModelers.Count > 0)
                {
                    BottomGap = ReportItemModelers.Where(item => this == item.ContainerModel).Select(topItem => Height - (topItem.Top + topItem.Height)).Min();
                    RightGap = ReportItemModelers.Where(item => this == item.ContainerModel).Select(leftItem => Width - (leftItem.Left + leftItem.Width)).Min();
                    // Children that overflow the container would give a negative gap, so the gaps
                    // are clamped to zero.
                    if (BottomGap < 0)
                        BottomGap = 0;
                    if (RightGap < 0)
                        RightGap = 0;
                }
                // Rounding applies only to the non-subreport gaps.
                BottomGap = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, BottomGap, 0);
                RightGap = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, RightGap, 0);
            }
        }

        /// <summary>
        /// Copies the background image settings through GetExpressionKey, except Source, which is
        /// stored as its string form.
        /// </summary>
        internal BackGroundImageExp GetImage(Style style)
        {
            BackGroundImageExp backGroundImageExp = new BackGroundImageExp();
            backGroundImageExp.BackgroundRepeat = GetExpressionKey(style.BackgroundImage.BackgroundRepeat);
            backGroundImageExp.MimeType = GetExpressionKey(style.BackgroundImage.MIMEType);
            backGroundImageExp.Position = GetExpressionKey(style.BackgroundImage.Position.ToString());
            backGroundImageExp.Source = style.BackgroundImage.Source.ToString();
            backGroundImageExp.Value = GetExpressionKey(style.BackgroundImage.Value);
            backGroundImageExp.TransparentColor = GetExpressionKey(style.BackgroundImage.TransparentColor);
            return backGroundImageExp;
        }

        /// <summary>
        /// Builds the border expressions. Each side that the style defines starts from the Default
        /// values taken from Border and then overrides the values that side sets itself. Sides
        /// absent from the style stay null and do not inherit the default here.
        /// </summary>
        internal BorderExp GetEdgesBorder(Style style)
        {
            BorderExp border = new BorderExp();
            BorderExpProperties defaultBorder = null;
            if (style.Border != null)
            {
                border.Default = new BorderExpProperties();
                defaultBorder = border.Default;
                // Empty or null colors and styles, and null widths, are skipped so that the
                // inherited value remains.
                if (!String.IsNullOrEmpty(style.Border.Color))
                    border.Default.BorderBrush = GetExpressionKey(style.Border.Color);
                if (!String.IsNullOrEmpty(style.Border.Style))
                    border.Default.BorderStyle = GetExpressionKey(style.Border.Style);
                if (style.Border.Width != null)
                    border.Default.Thickness = GetExpressionKey(style.Border.Width.size);
            }
            if (style.BottomBorder != null)
            {
                border.BottomBorder = new BorderExpProperties();
                BorderExpProperties other = border.BottomBorder;
                if (defaultBorder != null)
                {
                    other.BorderBrush = defaultBorder.BorderBrush;
                    other.BorderStyle = defaultBorder.BorderStyle;
                    other.Thickness = defaultBorder.Thickness;
                }
                if (!String.IsNullOrEmpty(style.BottomBorder.Color))
                    border.BottomBorder.BorderBrush = GetExpressionKey(style.BottomBorder.Color);
                if (!String.IsNullOrEmpty(style.BottomBorder.Style))
                    border.BottomBorder.BorderStyle = GetExpressionKey(style.BottomBorder.Style);
                if (style.BottomBorder.Width != null)
                    border.BottomBorder.Thickness = GetExpressionKey(style.BottomBorder.Width.size);
            }
            if (style.TopBorder != null)
            {
                border.TopBorder = new BorderExpProperties();
                BorderExpProperties other = border.TopBorder;
                if (defaultBorder != null)
                {
                    other.BorderBrush = defaultBorder.BorderBrush;
                    other.BorderStyle = defaultBorder.BorderStyle;
                    other.Thickness = defaultBorder.Thickness;
                }
                if (!String.IsNullOrEmpty(style.TopBorder.Color))
                    border.TopBorder.BorderBrush = GetExpressionKey(style.TopBorder.Color);
                if (!String.IsNullOrEmpty(style.TopBorder.Style))
                    border.TopBorder.BorderStyle = GetExpressionKey(style.TopBorder.Style);
                if (style.TopBorder.Width != null)
                    border.TopBorder.Thickness = GetExpressionKey(style.TopBorder.Width.size);
            }
            if (style.LeftBorder != null)
            {
                border.LeftBorder = new BorderExpProperties();
                BorderExpProperties other = border.LeftBorder;
                if (defaultBorder != null)
                {
                    other.BorderBrush = defaultBorder.BorderBrush;
                    other.BorderStyle = defaultBorder.BorderStyle;
                    other.Thickness = defaultBorder.Thickness;
                }
                if (!String.IsNullOrEmpty(style.LeftBorder.Color))
                    border.LeftBorder.BorderBrush = GetExpressionKey(style.LeftBorder.Color);
                if (!String.IsNullOrEmpty(style.LeftBorder.Style))
                    border.LeftBorder.BorderStyle = GetExpressionKey(style.LeftBorder.Style);
                if (style.LeftBorder.Width != null)
                    border.LeftBorder.Thickness = GetExpressionKey(style.LeftBorder.Width.size);
            }
            if (style.RightBorder != null)
            {
                border.RightBorder = new BorderExpProperties();
                BorderExpProperties other = border.RightBorder;
                if (defaultBorder != null)
                {
                    other.BorderBrush = defaultBorder.BorderBrush;
                    other.BorderStyle = defaultBorder.BorderStyle;
                    other.Thickness = defaultBorder.Thickness;
                }
                if (!String.IsNullOrEmpty(style.RightBorder.Color))
                    border.RightBorder.BorderBrush = GetExpressionKey(style.RightBorder.Color);
                if (!String.IsNullOrEmpty(style.RightBorder.Style))
                    border.RightBorder.BorderStyle = GetExpressionKey(style.RightBorder.Style);
                if (style.RightBorder.Width != null)
                    border.RightBorder.Thickness = GetExpressionKey(style.RightBorder.Width.size);
            }
            return border;
        }

        /// <summary>
        /// Evaluates the border expression keys into concrete values, parsing thickness with Size
        /// and style with ReportUtil.GetBorderStyles. Returns null when neither Default nor any
        /// side is set.
        /// </summary>
        internal BorderExpval GetEdgesBorder(BorderExp style)
        {
            BorderExpval border = new BorderExpval();
            bool isAvalBorder = false;
            if (style.Default != null)
            {
                isAvalBorder = true;
                border.Default = new BorderExpvalProperties();
                // The default style falls back to None when no style expression exists; the sides
                // get no such fallback.
                border.Default.BorderStyle = BorderStyles.None;
                String brushColor = null;
                if (style.Default.BorderBrush != null)
                    brushColor = GetEvalExpressionString(style.Default.BorderBrush);
                if (style.Default.BorderStyle != null)
                    border.Default.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(style.Default.BorderStyle));
                if (style.Default.Thickness != null)
                    border.Default.Thickness = new Size(GetEvalExpressionString(style.Default.Thickness)).FloatValue;
                // The evaluated default brush is assigned only when a brush expression existed.
                if (brushColor != null)
                    border.Default.BorderBrush = brushColor;
            }
            if (style.BottomBorder != null)
            {
                isAvalBorder = true;
                border.BottomBorder = new BorderExpvalProperties();
                if (style.BottomBorder.BorderBrush != null)
                    border.BottomBorder.BorderBrush = GetEvalExpressionString(style.BottomBorder.BorderBrush);
                if (style.BottomBorder.BorderStyle != null)
                    border.BottomBorder.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(style.BottomBorder.BorderStyle));
                if (style.BottomBorder.Thickness != null)
                    border.BottomBorder.Thickness = new Size(GetEvalExpressionString(style.BottomBorder.Thickness)).FloatValue;
            }
            if (style.TopBorder != null)
            {
                isAvalBorder = true;
                border.TopBorder = new BorderExpvalProperties();
                if (style.TopBorder.BorderBrush != null)
                    border.TopBorder.BorderBrush = GetEvalExpressionString(style.TopBorder.BorderBrush);
                if (style.TopBorder.BorderStyle != null)
                    border.TopBorder.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(style.TopBorder.BorderStyle));
                if (style.TopBorder.Thickness != null)
                    border.TopBorder.Thickness = new Size(GetEvalExpressionString(style.TopBorder.Thickness)).FloatValue;
            }
            if (style.LeftBorder != null)
            {
                isAvalBorder = true;
                border.LeftBorder = new BorderExpvalProperties();
                if (style.LeftBorder.BorderBrush != null)
                    border.LeftBorder.BorderBrush = GetEvalExpressionString(style.LeftBorder.BorderBrush);
                if (style.LeftBorder.BorderStyle != null)
                    border.LeftBorder.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(style.LeftBorder.BorderStyle));
                if (style.LeftBorder.Thickness != null)
                    border.LeftBorder.Thickness = new Size(GetEvalExpressionString(style.LeftBorder.Thickness)).FloatValue;
            }
            if (style.RightBorder != null)
            {
                isAvalBorder = true;
                border.RightBorder = new BorderExpvalProperties();
                if (style.RightBorder.BorderBrush != null)
                    border.RightBorder.BorderBrush = GetEvalExpressionString(style.RightBorder.BorderBrush);
                if (style.RightBorder.BorderStyle != null)
                    border.RightBorder.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(style.RightBorder.BorderStyle));
                if (style.RightBorder.Thickness != null)
                    border.RightBorder.Thickness = new Size(GetEvalExpressionString(style.RightBorder.Thickness)).FloatValue;
            }
            if (isAvalBorder)
                return border;
            return null;
        }

        /// <summary>
        /// Evaluates the background image expressions and parses Position and Source with TryEnum.
        /// </summary>
        internal BackGroundImageExpVal GetImage(BackGroundImageExp style)
        {
            BackGroundImageExpVal backGroundImageExp = new BackGroundImageExpVal();
            backGroundImageExp.BackgroundRepeat = GetEvalExpressionString(style.BackgroundRepeat);
            backGroundImageExp.MimeType = GetEvalExpressionString(style.MimeType);
            backGroundImageExp.Position = TryEnum<Position>(GetEvalExpressionString(style.Position.ToString()));
            backGroundImageExp.Source = TryEnum<Source>(GetEvalExpressionString(style.Source.ToString()));
            backGroundImageExp.Value = GetEvalExpressionString(style.Value);
            backGroundImageExp.TransparentColor = GetEvalExpressionString(style.TransparentColor);
            // Embedded images are checked by name against the report. Inside a subreport the name
            // is prefixed, so an image "logo" in a subreport named "Sales" becomes "Sales_logo".
            if (backGroundImageExp.Source == Source.Embedded)
            {
                Model.ValidateEmbeddedImage(ReportItem.Name, backGroundImageExp.Value, null);
                if (backGroundImageExp.Value != null)
                    backGroundImageExp.Value = Model.IsSubReport ? Model.SubReportName + "_" + backGroundImageExp.Value : backGroundImageExp.Value;
            }
            return backGroundImageExp;
        }
    }
}
