/*
 * Orders layout items left to right and top to bottom, and for each item records which other items
 * come before it along that axis and the smallest positive distance to them. GetLeftOrder and
 * GetTopOrder each copy the input and sort the copy by one coordinate. They then test every item
 * against every other with IsPreviousLeftItem or IsPreviousTopItem, so the work grows with the
 * square of the item count. Results are written onto the containers themselves through
 * PreviousLeftControlNames, LeftGap, PreviousTopControlNames and TopGap, and the sorted copy is
 * returned.
 */
using BoldReports.RDL.Internal;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BoldReports.RDL.Layout
{
    [JsonObject]
    internal static class ReportItemOrderHelper
    {
        internal static List<ReportItemContiner> GetLeftOrder(IEnumerable<ReportItemContiner> reportItemContainerCollection)
        {
            List<ReportItemContiner> sortedItems = reportItemContainerCollection.ToList();
            // Sorts only by Left. List.Sort is not stable, so items with equal Left may come back
            // in any relative order.
            sortedItems.Sort((first, second) =>
            {
                var firstReportItem = first.ReportItem;
                var secondReportItem = second.ReportItem;

                return firstReportItem.Left.CompareTo(secondReportItem.Left);
            });

            foreach (ReportItemContiner reportItemContainer in sortedItems)
            {
                // The filter is deferred and runs over the whole sorted list, not only the items
                // before this one. The Count() call and the loop below each evaluate it again.
                IEnumerable<ReportItemContiner> previousLeftItemConatiners = sortedItems.Where(itemContainer => IsPreviousLeftItem(reportItemContainer, itemContainer));

                double minGap = Double.PositiveInfinity;
                if (previousLeftItemConatiners.Count() > 0)
                {
                    // The names list is only replaced when a predecessor exists; items with none
                    // keep whatever list they already had.
                    reportItemContainer.PreviousLeftControlNames = new List<string>();
                    foreach (ReportItemContiner previousLeftItemConatiner in previousLeftItemConatiners)
                    {

                        reportItemContainer.PreviousLeftControlNames.Add(previousLeftItemConatiner.Name);
                        // The gap is this item's Left minus the predecessor's right edge. For
                        // example, a predecessor with Left 10 and Width 30, and an item with Left
                        // 50, give 10.
                        double temp = reportItemContainer.ReportItem.Left - (previousLeftItemConatiner.ReportItem.Left + previousLeftItemConatiner.ReportItem.Width);
                        minGap = minGap > temp ? temp : minGap;
                    }

                    // Only a finite positive minimum is stored; otherwise LeftGap is left
                    // untouched.
                    if (minGap != Double.PositiveInfinity && minGap > 0)
                    {
                        reportItemContainer.LeftGap = minGap;
                    }
                }
            }

            return sortedItems;
        }

        internal static bool IsPreviousLeftItem(ReportItemContiner reportItemContainer, ReportItemContiner prevItemContainer)
        {
            // prevRight is read only in the line branch below.
            double prevRight = prevItemContainer.ReportItem.Left + prevItemContainer.ReportItem.Width;
            if (prevItemContainer != reportItemContainer)
            {
                // A line counts as a left predecessor of any non-line item that starts strictly to
                // the right of the line's end, with no vertical test.
                if (prevItemContainer.ReportItem.ModelType == ModelType.LineModel && reportItemContainer.ReportItem.ModelType != ModelType.LineModel)
                {
                    if (prevRight < reportItemContainer.ReportItem.Left)
                    {
                        return true;
                    }
                }
                else if (prevItemContainer.ReportItem.ModelType == ModelType.CanvasModel || prevItemContainer.ReportItem.ModelType == ModelType.RectangleModel || prevItemContainer.ReportItem.ModelType == ModelType.SubReportModel || prevItemContainer.ReportItem.ModelType == ModelType.ImageModel)
                {
                    // Canvas, rectangle, subreport and image items count when their right edge is
                    // strictly left of the item and their bottom edge (or vertical middle) is at
                    // or below the item's Top. Any other model type as predecessor, and a line
                    // before a line, never counts.
                    return (prevItemContainer.ReportItem.Top + prevItemContainer.ReportItem.Height >= reportItemContainer.ReportItem.Top || prevItemContainer.ReportItem.Top + (prevItemContainer.ReportItem.Height / 2) >= reportItemContainer.ReportItem.Top) && prevItemContainer.ReportItem.Left + prevItemContainer.ReportItem.Width < reportItemContainer.ReportItem.Left;
                }
            }
            return false;
        }
        internal static List<ReportItemContiner> GetTopOrder(IEnumerable<ReportItemContiner> reportItemContainerCollection)
        {
            List<ReportItemContiner> sortedItems = reportItemContainerCollection.ToList();
            // Same sorting as GetLeftOrder, but by Top.
            sortedItems.Sort((first, second) =>
            {
                var firstReportItem = first.ReportItem;
                var secondReportItem = second.ReportItem;

                return firstReportItem.Top.CompareTo(secondReportItem.Top);
            });

            foreach (ReportItemContiner reportItemContainer in sortedItems)
            {
                IEnumerable<ReportItemContiner> previousTopItemConatiners = sortedItems.Where(itemContainer => IsPreviousTopItem(reportItemContainer, itemContainer));

                if (previousTopItemConatiners.Count() > 0)
                {
                    reportItemContainer.PreviousTopControlNames = new List<string>();
                    double minGap = double.PositiveInfinity;
                    foreach (ReportItemContiner previousTopItemConatiner in previousTopItemConatiners)
                    {
                        reportItemContainer.PreviousTopControlNames.Add(previousTopItemConatiner.Name);
                        // Unlike the left case, a predecessor accepted through the midpoint rule
                        // can overlap vertically and give a negative gap: prev Top 0 and Height 10
                        // with item Top 6 give -4.
                        double temp = reportItemContainer.ReportItem.Top - (previousTopItemConatiner.ReportItem.Top + previousTopItemConatiner.ReportItem.Height);
                        minGap = minGap > temp ? temp : minGap;
                    }

                    // If the smallest gap is zero or negative, TopGap is not set, even when other
                    // predecessors have positive gaps.
                    if (minGap != Double.PositiveInfinity && minGap > 0)
                    {
                        reportItemContainer.TopGap = minGap;
                    }
                }

            }

            return sortedItems;
        }

        internal static bool IsPreviousTopItem(ReportItemContiner reportItemContainer, ReportItemContiner prevItemContainer)
        {
            if (prevItemContainer != reportItemContainer)
            {
                // Two lines are never ordered vertically against each other.
                if (prevItemContainer.ReportItem.ModelType == ModelType.LineModel && reportItemContainer.ReportItem.ModelType == ModelType.LineModel)
                {
                    return false;
                }
                else if (prevItemContainer.ReportItem.ModelType == ModelType.LineModel && prevItemContainer.ReportItem.Height == 0 && prevItemContainer.ReportItem.Top == reportItemContainer.ReportItem.Top)
                {
                    // A flat line that shares the item's Top would otherwise pass the first test
                    // below, since its bottom equals its Top.
                    return false;
                }
                // && binds tighter than ||, so this reads: prev ends at or above the item's Top,
                // or prev's middle is at or above it and the two overlap horizontally. Example:
                // prev Top 0, Height 10, Left 0, Width 20 and an item at Top 6, Left 15, Width 5
                // count; at Left 25 the item does not.
                return (prevItemContainer.ReportItem.Top + prevItemContainer.ReportItem.Height) <= reportItemContainer.ReportItem.Top || prevItemContainer.ReportItem.Top + (prevItemContainer.ReportItem.Height / 2) <= reportItemContainer.ReportItem.Top && (((reportItemContainer.ReportItem.Left + reportItemContainer.ReportItem.Width) > prevItemContainer.ReportItem.Left && (prevItemContainer.ReportItem.Left + prevItemContainer.ReportItem.Width) > reportItemContainer.ReportItem.Left));
            }
            return false;
        }
    }

}
