/*
 * Works out left-to-right and top-to-bottom ordering among report item containers for layout. Each
 * ordering method sorts a copy of the containers by one coordinate. For every container it then
 * collects the items that precede it, as decided by the matching predicate from model type and
 * geometry. It stores their names and the smallest positive gap to them on the container itself.
 */
using System;
using System.Collections.Generic;
using BoldReports.RDL.Data;
using System.Linq;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;

namespace BoldReports.RDL.Layout
{
    [JsonObject]
    internal static class ReportItemOrderHelper
    {
        internal static List<ReportItemContiner> GetLeftOrder(IEnumerable<ReportItemContiner> reportItemContainerCollection)
        {
            var leftSortedItemCollection = reportItemContainerCollection.ToList();
            // Orders by Left only; List.Sort is unstable, so items with equal Left may come back
            // in any order.
            leftSortedItemCollection.Sort((first, second) => ((IReportItemModeler)first.ReportItem).Left.CompareTo(((IReportItemModeler)second.ReportItem).Left));

            foreach (var reportItemContainer in leftSortedItemCollection)
            {
                // Checks every container against every other, so the work grows with the square of
                // the count. The query is lazy and runs twice, once for Count and once in the
                // loop.
                var prevLeftItems = leftSortedItemCollection.Where(itemContainer => IsPreviousLeftItem(reportItemContainer, itemContainer));
                var gap = Double.PositiveInfinity;
                if (prevLeftItems.Count() > 0)
                {
                    // The names list is replaced only when predecessors exist; otherwise any
                    // earlier value stays.
                    reportItemContainer.PreviousLeftControlNames = new List<string>();
                    foreach (var prevLeftItem in prevLeftItems)
                    {
                        reportItemContainer.PreviousLeftControlNames.Add(prevLeftItem.Name);
                        // The gap is this item's Left minus the predecessor's right edge: Left 5
                        // against Left 1, Width 2 gives 2. The smallest gap across predecessors is
                        // kept.
                        var tempGap = reportItemContainer.ReportItem.Left - (prevLeftItem.ReportItem.Left + prevLeftItem.ReportItem.Width);
                        gap = gap > tempGap ? tempGap : gap;
                    }
                    // Touching or overlapping predecessors give a gap of zero or less, and then
                    // LeftGap is left unchanged.
                    if (gap != Double.PositiveInfinity && gap > 0)
                        reportItemContainer.LeftGap = gap;
                }
            }
            return leftSortedItemCollection;
        }

        internal static bool IsPreviousLeftItem(ReportItemContiner reportItemContainer, ReportItemContiner prevItemContainer)
        {
            var previousRight = prevItemContainer.ReportItem.Left + prevItemContainer.ReportItem.Width;
            // A container is never its own predecessor.
            if (prevItemContainer != reportItemContainer)
                if (prevItemContainer.ReportItem.ModelType == ModelType.LineModel &&
                        reportItemContainer.ReportItem.ModelType != ModelType.LineModel)
                {
                    // A line precedes a non-line item whenever it ends strictly to its left, with
                    // no vertical test. If it does not, the method falls through to false.
                    if (previousRight < reportItemContainer.ReportItem.Left)
                        return true;
                }
                else if (prevItemContainer.ReportItem.ModelType == ModelType.TablixModel ||
                        prevItemContainer.ReportItem.ModelType == ModelType.RectangleModel ||
                        prevItemContainer.ReportItem.ModelType == ModelType.SubReportModel ||
                        prevItemContainer.ReportItem.ModelType == ModelType.ImageModel ||
                        prevItemContainer.ReportItem.ModelType == ModelType.CustomReportItemModel ||
                        (
                               ((prevItemContainer.ReportItem.ModelType == ModelType.TextBoxModel ||
                                 prevItemContainer.ReportItem.ModelType == ModelType.GaugeModel ||
                                 prevItemContainer.ReportItem.ModelType == ModelType.MapModel ||
                                 prevItemContainer.ReportItem.ModelType == ModelType.ChartModel) && prevItemContainer.ReportItem.Model.ShrinkToContent))
                        )
                {
                    // Example: a predecessor at Top 0, Height 2, Left 0, Width 1 and an item at
                    // Top 1, Left 3 qualify. This is because 2 >= 1 and the right edge 1 < 3.
                    return (prevItemContainer.ReportItem.Top + prevItemContainer.ReportItem.Height >= reportItemContainer.ReportItem.Top ||
                           prevItemContainer.ReportItem.Top + prevItemContainer.ReportItem.Height / 2 >= reportItemContainer.ReportItem.Top) &&
                           prevItemContainer.ReportItem.Left + prevItemContainer.ReportItem.Width < reportItemContainer.ReportItem.Left;
                }
            // Any other type, such as a text box without ShrinkToContent or a line before a line,
            // never counts as a left predecessor.
            return false;
        }

        internal static List<ReportItemContiner> GetTopOrder(IEnumerable<ReportItemContiner> reportItemContainerCollection)
        {
            var topSortedItemCollection = reportItemContainerCollection.ToList();
            topSortedItemCollection.Sort((first, second) => ((IReportItemModeler)first.ReportItem).Top.CompareTo(((IReportItemModeler)second.ReportItem).Top));

            foreach (var reportItemContainer in topSortedItemCollection)
            {
                var prevTopItems = topSortedItemCollection.Where(itemContainer => IsPreviousTopItem(reportItemContainer, itemContainer));
                if (prevTopItems.Count() > 0)
                {
                    reportItemContainer.PreviousTopControlNames = new List<string>();
                    var gap = Double.PositiveInfinity;
                    foreach (var prevLeftItem in prevTopItems)
                    {
                        reportItemContainer.PreviousTopControlNames.Add(prevLeftItem.Name);
                        // Vertical gap is this item's Top minus the predecessor's bottom: Top 4
                        // against Top 1, Height 2 gives 1.
                        var tempGap = reportItemContainer.ReportItem.Top - (prevLeftItem.ReportItem.Top + prevLeftItem.ReportItem.Height);
                        gap = gap > tempGap ? tempGap : gap;
                    }
                    if (gap != Double.PositiveInfinity && gap > 0)
                        reportItemContainer.TopGap = gap;
                }
            }
            return topSortedItemCollection;
        }

        internal static bool IsPreviousTopItem(ReportItemContiner reportItemContainer, ReportItemContiner prevItemContainer)
        {
            if (prevItemContainer != reportItemContainer)
                if (prevItemContainer.ReportItem.ModelType == ModelType.LineModel &&
                reportItemContainer.ReportItem.ModelType == ModelType.LineModel)
                    return false;
                else if (prevItemContainer.ReportItem.ModelType == ModelType.LineModel &&
                    prevItemContainer.ReportItem.Height == 0 && prevItemContainer.ReportItem.Top == reportItemContainer.ReportItem.Top)
                    return false;
                else
                    return prevItemContainer.ReportItem.Top + prevItemContainer.ReportItem.Height <= reportItemContainer.ReportItem.Top ||
                        (prevItemContainer.ReportItem.Top + prevItemContainer.ReportItem.Height / 2 <= reportItemContainer.ReportItem.Top &&
                        (reportItemContainer.ReportItem.Left + reportItemContainer.ReportItem.Width > prevItemContainer.ReportItem.Left &&
                        prevItemContainer.ReportItem.Left + prevItemContainer.ReportItem.Width > reportItemContainer.ReportItem.Left));
            return false;
        }

    }

}
