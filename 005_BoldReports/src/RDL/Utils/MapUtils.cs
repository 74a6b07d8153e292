/*
 * Turns a numeric, date or time range into color-band boundaries and gradient colors for map
 * legends. GetColors paints a vertical WPF gradient on a Rectangle that is never shown and samples
 * it through GetColorAtPoint, which projects a point onto the gradient axis (signed by dist) and
 * blends the two nearest stops. The interval methods replace the caller's from/to arrays with
 * bands in which each band's end equals the next band's start. GetEqualIntervals splits the range
 * evenly, GetEqualDistributionIntervals puts about the same number of sorted values in each band,
 * and GetOptimalIntervals uses GetJenksBreaks. The last two fall back to even splits for small
 * inputs, snap inner boundaries with GetRoundedAverage and keep the caller's outer ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using System.Globalization;
using Newtonsoft.Json;

namespace BoldReports.RDL.Utils
{
    /// <summary>
    /// Supported map utils for showing the color Interval values and show the color interval label.
    /// </summary>
    [JsonObject]
    internal class MapUtils
    {
        /// <summary>
        /// Returns colorCount colors from startColor to endColor, passing through middleColor at
        /// offset 0.5 when a middle stop is added. Entry i is sampled at fraction i/(colorCount-1)
        /// of the gradient, and the first and last entries are set to the exact end colors; with
        /// colorCount 1 the single entry ends up as endColor.
        /// </summary>
        internal Color[] GetColors(Color startColor, Color middleColor, Color endColor, int colorCount)
        {
            Color[] colorsArray = new Color[colorCount];

            // The rectangle only holds geometry: its height equals colorCount so sample positions
            // can be given in item units.
            Rectangle originalRec = new Rectangle();
            originalRec.Width = 1;
            originalRec.Height = colorCount;

            LinearGradientBrush brush = new LinearGradientBrush();
            brush.StartPoint = new Point(0.5, 0);
            brush.EndPoint = new Point(0.5, 1);

            GradientStop startGradien = new GradientStop();
            startGradien.Color = startColor;
            startGradien.Offset = 0;
            brush.GradientStops.Add(startGradien);

            // A middle color whose string form equals this value adds no stop, so the gradient
            // then has only the start and end stops.
            if (middleColor.ToString() != "#00FFFFFF")
            {
                GradientStop middleGardien = new GradientStop();
                middleGardien.Color = middleColor;
                middleGardien.Offset = 0.5;
                brush.GradientStops.Add(middleGardien);
            }
            GradientStop endGradien = new GradientStop();
            endGradien.Color = endColor;
            endGradien.Offset = 1;
            brush.GradientStops.Add(endGradien);

            originalRec.Fill = brush;

            colorsArray[0] = startColor;
            for (int i = 1; i < colorCount; i++)
            {
                // y = i*colorCount/(colorCount-1) on a rectangle of height colorCount is fraction
                // i/(colorCount-1); for colorCount 5 the samples are at y 1.25, 2.5, 3.75 and 5,
                // i.e. offsets 0.25, 0.5, 0.75 and 1.
                colorsArray[i] = GetColorAtPoint(originalRec, new Point(1, (double)i * colorCount / (colorCount - 1)));
            }
            // Set directly, which also covers colorCount 1, where the loop does not run.
            colorsArray[colorCount - 1] = endColor;

            return colorsArray;
        }

        /// <summary>
        /// Maps the brush's relative start and end points to rectangle coordinates, projects
        /// thePoint onto the line between them, turns the projection into an offset fraction and
        /// blends the neighboring gradient stops.
        /// </summary>
        internal Color GetColorAtPoint(Rectangle theRec, Point thePoint)
        {
            LinearGradientBrush theBrush = (LinearGradientBrush)theRec.Fill;

            double slope;
            double y;
            double x;
            double distP1P2;
            double distP1I;
            double xVal;

            double startPoint_X = theBrush.StartPoint.X * theRec.Width;
            double startPoint_Y = theBrush.StartPoint.Y * theRec.Height;
            Point startPoint = new Point(startPoint_X, startPoint_Y);

            double endPoint_X = theBrush.EndPoint.X * theRec.Width;
            double endPoint_Y = theBrush.EndPoint.Y * theRec.Height;
            Point endPoint = new Point(endPoint_X, endPoint_Y);

            Point intersectPoint = new Point();



            // Horizontal and vertical axes are handled directly because the slope formula below
            // would divide by zero or give an infinite normal slope; GetColors always produces the
            // vertical case.
            if (startPoint_Y == endPoint_Y)
            {
                intersectPoint = new Point(thePoint.X, startPoint_Y);
            }
            else if (startPoint_X == endPoint_X)
            {
                intersectPoint = new Point(startPoint_X, thePoint.Y);
            }
            else
            {
                // Intersects the gradient line y = slope*x + normalConst with the perpendicular
                // through thePoint, whose slope is normalSlop; solving both equations for x gives
                // the projected point.
                slope = (endPoint_Y - startPoint_Y) / (endPoint_X - startPoint_X);
                double normalSlop = -1 / slope;


                double normalConst = startPoint_Y - (slope * startPoint_X);
                x = ((((thePoint.Y - normalSlop * thePoint.X) - normalConst) / (slope - normalSlop)));
                y = (slope * x) + normalConst;

                intersectPoint = new Point(x, y);
            }



            // Signed distance to the projection over the full axis length gives the offset; a
            // projection behind the start gives a negative fraction and one past the end a
            // fraction above 1.
            distP1I = dist(intersectPoint, startPoint, endPoint);
            distP1P2 = dist(endPoint, startPoint, endPoint);
            xVal = distP1I / distP1P2;


            Color theColor;


            // Clamps the offset into the stops' range so points beyond the axis take the first or
            // last stop color.
            double maxOffset = theBrush.GradientStops.Max(n => n.Offset);
            if (xVal > maxOffset)
            {
                xVal = maxOffset;
            }
            double minOffset = theBrush.GradientStops.Min(n => n.Offset);
            if (xVal < minOffset) { xVal = minOffset; }
            // BelowStop is the highest stop at or under the offset and AboveStop the lowest at or
            // over it; after clamping both queries find a stop, and on an exact stop offset they
            // are the same stop.
            GradientStop BelowStop = theBrush.GradientStops.Where(n => n.Offset <= xVal).OrderBy(n => n.Offset).Last();
            GradientStop AboveStop = theBrush.GradientStops.Where(n => n.Offset >= xVal).OrderBy(n => n.Offset).First();
            float scale = 0f;

            // Equal offsets leave scale at 0, avoiding division by zero and returning that stop's
            // color.
            if (BelowStop.Offset != AboveStop.Offset)
            {
                scale = (float)((xVal - BelowStop.Offset) / (AboveStop.Offset - BelowStop.Offset));
            }

            theColor = new Color();
            // Each ARGB channel is blended linearly and truncated to a byte: stops at 0.5 and 1
            // with offset 0.75 give scale 0.5, so a red channel from 0 to 200 becomes 100. This
            // blend runs only when the mode is not ScRgbLinearInterpolation; otherwise the default
            // Color is returned.
            if (theBrush.ColorInterpolationMode != ColorInterpolationMode.ScRgbLinearInterpolation)
            {
                byte A = (byte)(((AboveStop.Color.A) - (BelowStop.Color.A)) * scale + (BelowStop.Color.A));
                byte R = (byte)(((AboveStop.Color.R) - (BelowStop.Color.R)) * scale + (BelowStop.Color.R));
                byte G = (byte)(((AboveStop.Color.G) - (BelowStop.Color.G)) * scale + (BelowStop.Color.G));
                byte B = (byte)(((AboveStop.Color.B) - (BelowStop.Color.B)) * scale + (BelowStop.Color.B));
                theColor = Color.FromArgb(A, R, G, B);
            }

            return theColor;
        }

        /// <summary>
        /// Returns the Euclidean distance from po to px, negated when px lies on the opposite side
        /// of po from pf, judged by y or, when px and po share a y, by x; with po at y 0 and pf at
        /// y 5, px at y -1 gives -1.
        /// </summary>
        double dist(Point px, Point po, Point pf)
        {
            double distance = Math.Sqrt((px.Y - po.Y) * (px.Y - po.Y) + (px.X - po.X) * (px.X - po.X));
            if ((px.Y) < (po.Y) && (pf.Y > po.Y))
            {
                distance = -distance;
            }
            else if ((px.Y) > (po.Y) && (pf.Y < po.Y))
            {
                distance = -distance;
            }
            else if (px.Y == po.Y && px.X < po.X && pf.X > po.X)
            {
                distance = -distance;
            }
            else if (px.Y == po.Y && px.X > po.X && pf.X < po.X)
            {
                distance = -distance;
            }
            return distance;
        }

        /// <summary>
        /// Specifies type of grouping for colors and labels in the Map Reports.
        /// </summary>
        internal void GetEqualDistributionIntervals(Type fieldType, List<object> sortedList, object fromValue, object toValue, int intervalCount, ref object[] fromValues, ref object[] toValues)
        {
            // Kept aside so they can replace the rounded outer ends at the end.
            object originalFromValue = fromValue;
            object originalToValue = toValue;

            // With no values to count, even spacing over the given range is the only choice.
            if (sortedList.Count == 0)
            {
                GetEqualIntervals(fieldType, fromValue, toValue, intervalCount, ref fromValues, ref toValues);
                return;
            }
            // No more bands than values: 3 values with 5 requested bands give 3.
            if (intervalCount > sortedList.Count) intervalCount = sortedList.Count;

            // One band or fewer needs no quantile boundaries; the ends are rounded outward (lower
            // floored, upper ceiled) and split evenly.
            if (intervalCount < 2)
            {
                fromValue = GetRoundedAverage(fieldType, fromValue, fromValue, true);
                toValue = GetRoundedAverage(fieldType, toValue, toValue, false);

                GetEqualIntervals(fieldType, fromValue, toValue, intervalCount, ref fromValues, ref toValues);
                return;
            }

            fromValues = new object[intervalCount];
            toValues = new object[intervalCount];

            // interval is values per band, possibly fractional; each inner boundary is the rounded
            // average of the values either side of position k*interval. For 8 values in 4 bands,
            // interval is 2 and the boundaries average items 1 and 2, 3 and 4, 5 and 6.
            double interval = sortedList.Count / (double)fromValues.Length;
            double intervalLmt = interval;

            fromValues[0] = GetRoundedAverage(fieldType, sortedList[0], sortedList[0], true);
            // Math.Round rounds halves to even, so with interval 2.5 both 1.5 and 2.5 round to 2
            // and the first boundary averages item 2 with itself.
            object start = GetRoundedAverage(fieldType, sortedList[(int)Math.Round(intervalLmt - 1)], sortedList[(int)Math.Round(intervalLmt)], true);
            toValues[0] = start;

            // Each band starts where the previous one ended, so toValues[i] and fromValues[i+1]
            // hold the same object.
            for (int i = 1; i < fromValues.Length - 1; i++)
            {
                intervalLmt += interval;
                fromValues[i] = start;
                start = GetRoundedAverage(fieldType, sortedList[(int)Math.Round(intervalLmt - 1)], sortedList[(int)Math.Round(intervalLmt)], true);
                toValues[i] = start;
            }

            // The last band runs from the last inner boundary to the largest value rounded up.
            fromValues[fromValues.Length - 1] = start;
            toValues[fromValues.Length - 1] = GetRoundedAverage(fieldType, sortedList[sortedList.Count - 1], sortedList[sortedList.Count - 1], false);


            // The outer ends become the caller's fromValue and toValue, so only inner boundaries
            // are rounded.
            fromValues[0] = originalFromValue;
            toValues[toValues.Length - 1] = originalToValue;
        }

        /// <summary>
        /// Specifies type of grouping for colors and labels in the Map Reports.
        /// </summary>
        internal void GetEqualIntervals(Type fieldType, object fromValue, object toValue, int intervalCount, ref object[] fromValues, ref object[] toValues)
        {
            // Types not matched below leave every entry null except the last toValues entry.
            fromValues = new object[intervalCount];
            toValues = new object[intervalCount];

            // Whole numbers use an integer step and the last band absorbs the remainder: 0 to 10
            // in 3 bands gives step 3 and bands 0-3, 3-6, 6-9, with the final end reset to 10
            // below. Convert.ToInt32 throws OverflowException for a long outside the int range.
            if (fieldType == typeof(int) || fieldType == typeof(Int16) || fieldType == typeof(long))
            {
                int minimumValue = Convert.ToInt32(fromValue);
                int interval = (int)(Math.Round(((Convert.ToInt32(toValue) - minimumValue) / (double)fromValues.Length)));
                int start = minimumValue;

                for (int i = 0; i < fromValues.Length; i++)
                {
                    fromValues[i] = start;
                    toValues[i] = start + interval;
                    start += interval;
                }
            }
            else if (fieldType == typeof(double))
            {
                // Doubles are stepped in decimal so repeated addition does not drift: 0 to 1 in 10
                // bands gives the doubles 0.1, 0.2 and so on rather than accumulated binary error.
                decimal minimumValue = (decimal)((double)fromValue);
                decimal interval = (((decimal)(double)toValue - minimumValue) / fromValues.Length);
                decimal start = minimumValue;

                for (int i = 0; i < fromValues.Length; i++)
                {
                    fromValues[i] = (double)start;
                    toValues[i] = (double)(start + interval);
                    start += interval;
                }
            }
            else if (fieldType == typeof(decimal))
            {
                decimal minimumValue = (decimal)fromValue;
                decimal interval = ((decimal)toValue - minimumValue) / fromValues.Length;
                decimal start = minimumValue;

                for (int i = 0; i < fromValues.Length; i++)
                {
                    fromValues[i] = start;
                    toValues[i] = start + interval;
                    start += interval;
                }
            }
            else if (fieldType == typeof(DateTime))
            {
                // Dates and time spans split by whole ticks; the integer division drops any
                // remainder, which the end reset below recovers.
                DateTime minimumValue = (DateTime)fromValue;
                TimeSpan interval = ((DateTime)toValue) - minimumValue;
                TimeSpan intern = new TimeSpan(interval.Ticks / fromValues.Length);
                DateTime start = minimumValue;

                for (int i = 0; i < fromValues.Length; i++)
                {
                    fromValues[i] = start;
                    toValues[i] = start + intern;
                    start += intern;
                }
            }
            else if (fieldType == typeof(TimeSpan))
            {
                TimeSpan minimumValue = (TimeSpan)fromValue;
                TimeSpan interval = ((TimeSpan)toValue) - minimumValue;
                TimeSpan intern = new TimeSpan(interval.Ticks / fromValues.Length);
                TimeSpan start = minimumValue;

                for (int i = 0; i < fromValues.Length; i++)
                {
                    fromValues[i] = start;
                    toValues[i] = start + intern;
                    start += intern;
                }
            }
            // The last band always ends at the caller's toValue; the length check keeps zero bands
            // from indexing an empty array.
            if (toValues.Length != 0)
                toValues[toValues.Length - 1] = toValue;
        }

        /// <summary>
        /// Formats with the invariant culture so values compare as text regardless of the current
        /// culture; null gives an empty string.
        /// </summary>
        internal string ToStringInvariant(object fieldValue)
        {
            if (fieldValue == null)
                return string.Empty;
            else if (fieldValue is IConvertible)
                return ((string)((IConvertible)fieldValue).ToType(typeof(string), CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
            else
                return fieldValue.ToString();
        }
        /// <summary>
        /// Get the jenk™s optimization of grouping for color interval.
        /// </summary>
        internal void GetOptimalIntervals(Type fieldType, List<object> sortedList, object fromValue, object toValue, int intervalCount, ref object[] fromValues, ref object[] toValues)
        {
            object originalFromValue = fromValue;
            object originalToValue = toValue;
            // An empty list or a range whose ends format the same has nothing to optimize.
            if (sortedList.Count == 0 || this.ToStringInvariant(fromValue) == this.ToStringInvariant(toValue))
            {
                GetEqualIntervals(fieldType, fromValue, toValue, intervalCount, ref fromValues, ref toValues);
                return;
            }

            // The band count is capped at the value count, then at the value count minus 3, so
            // Jenks runs only with at least 4 bands and 7 values; otherwise the range is split
            // evenly with at least one band. 6 values with 5 requested become 3 bands and take the
            // even split.
            intervalCount = Math.Min(intervalCount, sortedList.Count);
            if (intervalCount < 4)
            {
                if (intervalCount < 1)
                    intervalCount = 1;

                GetEqualIntervals(fieldType, fromValue, toValue, intervalCount, ref fromValues, ref toValues);
                return;
            }

            if (intervalCount > (sortedList.Count - 3))
                intervalCount = (sortedList.Count - 3);

            if (intervalCount < 4)
            {
                if (intervalCount < 1)
                    intervalCount = 1;

                GetEqualIntervals(fieldType, fromValue, toValue, intervalCount, ref fromValues, ref toValues);
                return;
            }

            List<object> tempSortedList = new List<object>();

            for (int i = 0; i < sortedList.Count; i++)
                tempSortedList.Add(Convert.ChangeType(sortedList[i], fieldType, CultureInfo.InvariantCulture));

            // breaks holds zero-based list indices, one per inner boundary plus the last index,
            // and can be shorter than intervalCount, so the result arrays take its length.
            int[] breaks = GetJenksBreaks(tempSortedList, (int)intervalCount);

            fromValues = new object[breaks.Length];
            toValues = new object[breaks.Length];

            fromValues[0] = GetRoundedAverage(fieldType, sortedList[0], sortedList[0], true);
            // Each inner boundary is the rounded-down average of the value at a break index and
            // the value just before it.
            object start = GetRoundedAverage(fieldType, sortedList[breaks[0] - 1], sortedList[breaks[0]], true);
            toValues[0] = start;

            for (int i = 1; i < fromValues.Length - 1; i++)
            {
                fromValues[i] = start;
                start = GetRoundedAverage(fieldType, sortedList[breaks[i] - 1], sortedList[breaks[i]], true);
                toValues[i] = start;
            }

            fromValues[fromValues.Length - 1] = start;
            toValues[fromValues.Length - 1] = GetRoundedAverage(fieldType, sortedList[sortedList.Count - 1], sortedList[sortedList.Count - 1], false);


            fromValues[0] = originalFromValue;
            toValues[toValues.Length - 1] = originalToValue;
        }

        /// <summary>
        /// Get the jenk™s optimization of grouping based on sorted list for color interval.
        /// </summary>
        internal int[] GetJenksBreaks(List<object> list, int itervalCount)
        {
            // Dynamic programming: mat2[l][j] is the lowest total squared deviation for splitting
            // the first l values into j classes, and mat1[l][j] is the one-based position where
            // the last of those classes starts.
            int dataList_count = list.Count;
            // Dates and time spans compare by ticks; other values go through their string form and
            // double.Parse.
            double[] dataList = list.Select(s => s is DateTime ? (double)((DateTime)s).Ticks : s is TimeSpan ? (double)((TimeSpan)s).Ticks : double.Parse(s.ToString())).ToArray();
            double[][] mat1 = new double[dataList_count + 1][];
            double[][] mat2 = new double[dataList_count + 1][];

            for (int i = 0; i <= dataList_count; i++)
            {
                mat1[i] = new double[itervalCount + 1];
                mat2[i] = new double[itervalCount + 1];
            }


            // One value is a class with zero deviation; longer prefixes start at double.MaxValue
            // so the first candidate replaces it.
            for (int y = 1; y <= itervalCount; ++y)
            {
                mat1[1][y] = 1;
                mat2[1][y] = 0;
                for (int m = 2; m <= dataList_count; ++m)
                    mat2[m][y] = double.MaxValue;
            }

            double v = 0;

            for (int l = 2; l <= dataList_count; ++l)
            {
                double s1 = 0;
                double s2 = 0;

                double[] tmpMat1 = mat1[l];
                double[] tmpMat2 = mat2[l];

                // Grows the last class backwards one value at a time; i3 is the zero-based index
                // of its first value, and the running sums give its squared deviation as s2 -
                // s1*s1/length, e.g. values 2 and 4 give 20 - 36/2 = 2.
                for (int length = 1; length <= l; ++length)
                {
                    int i3 = l - length;
                    double val = dataList[i3];

                    s2 += val * val;
                    s1 += val;

                    v = s2 - s1 * s1 / length;

                    // A class starting at index 0 holds the whole prefix, so it cannot follow
                    // earlier classes.
                    if (i3 != 0)
                    {
                        double[] tmpMat2tmp = mat2[i3];
                        for (int j = 2; j <= itervalCount; ++j)
                        {
                            if (tmpMat2[j] >= (v + tmpMat2tmp[j - 1]))
                            {
                                tmpMat1[j] = (i3 + 1);
                                tmpMat2[j] = (v + tmpMat2tmp[j - 1]);
                            }
                        }
                    }
                }

                // After the inner loop v is the deviation of all l values, the cost of a single
                // class.
                tmpMat1[1] = 1;
                tmpMat2[1] = v;
            }


            List<object> objList = new List<object>();


            // Walks back from the full list: mat1 gives class y's one-based start, so start - 2 is
            // the zero-based last index of the class before it and start - 1 the values left for
            // the rest. Classes {1,2,3}, {10,11,12}, {20,21} yield 5 and 2, and with the final
            // index the result is [2, 5, 7].
            int index = dataList_count;
            for (int y = itervalCount; y >= 2; --y)
            {
                int breakUpto = (int)(mat1[index][y]) - 2;

                // Index 0 is skipped, so a first class holding only the first value adds no break.
                if (breakUpto > 0)
                    objList.Insert(0, breakUpto);

                index = Math.Max((int)(mat1[index][y]) - 1, 0);
            }

            objList.Add(list.Count - 1);
            return Enumerable.Cast<int>(objList).ToArray();
        }

        /// <summary>
        /// Calculate the rounded average value for two digits for interval distribution.
        /// </summary>
        private object GetRoundedAverage(Type fieldType, object value1, object value2, bool floor)
        {
            // Returns the midpoint snapped to a step of 10 to the power (truncated log10 of its
            // magnitude) minus 1, rounding down when floor is set and up otherwise. 1234 and 1300
            // average 1267, log10 truncates to 3, the step is 100, so floor gives 1200 and ceiling
            // 1300.
            if (fieldType == typeof(int) || fieldType == typeof(Int16) || fieldType == typeof(long))
            {
                int val1 = Convert.ToInt32(value1);
                int val2 = Convert.ToInt32(value2);
                // A zero average skips scaling because Log10(0) is negative infinity; the result
                // is cast back to int.
                double theAverage = (val1 + 0.5 * (val2 - val1));

                if (theAverage != 0)
                {
                    int factor1 = (int)Math.Log10(Math.Abs(theAverage));
                    double fact2 = Math.Pow(10, factor1 - 1);
                    theAverage /= fact2;
                    if (floor) theAverage = Math.Floor(theAverage);
                    else theAverage = Math.Ceiling(theAverage);
                    theAverage *= fact2;
                }
                return (int)theAverage;
            }
            else if (fieldType == typeof(double))
            {
                double value_1 = (double)value1;
                double value_2 = (double)value2;
                double theAverage = value_1 + 0.5 * (value_2 - value_1);
                if (theAverage == 0)
                    return theAverage;

                // The log truncates toward zero, so 0.567 gets step 0.1 and floors to 0.5, while
                // 5.67 also gets step 0.1 and floors to 5.6.
                int factor = (int)Math.Log10(Math.Abs(theAverage));
                double fact = Math.Pow(10, factor - 1);
                theAverage /= fact;

                if (floor)
                    theAverage = Math.Floor(theAverage);
                else theAverage = Math.Ceiling(theAverage);

                return theAverage * fact;
            }
            else if (fieldType == typeof(decimal))
            {
                decimal value_1 = (decimal)value1;
                decimal value_2 = (decimal)value2;
                decimal theAverage = value_1 + 0.5M * (value_2 - value_1);
                if (theAverage == decimal.Zero)
                    return theAverage;

                // The logarithm, power and ceiling for decimals are taken in double.
                int factor = (int)Math.Log10((double)(Math.Abs(theAverage)));
                decimal fact = (decimal)Math.Pow(10, factor - 1);
                theAverage /= fact;

                if (floor) theAverage = decimal.Floor(theAverage);
                else theAverage = (decimal)Math.Ceiling((double)theAverage);

                return theAverage * fact;
            }
            else if (fieldType == typeof(DateTime))
            {
                // Dates take the exact midpoint by halving the tick difference; the floor flag
                // does not apply.
                DateTime value_1 = (DateTime)value1;
                TimeSpan timedif = ((DateTime)value2) - value_1;
                TimeSpan newSpn = new TimeSpan(timedif.Ticks / 2);
                return value_1 + newSpn;
            }
            else
            {
                // Any field type not matched earlier is unboxed as a TimeSpan and halved the same
                // way.
                TimeSpan value_1 = (TimeSpan)value1;
                TimeSpan timedif = ((TimeSpan)value2) - value_1;
                TimeSpan newSpn = new TimeSpan(timedif.Ticks / 2);
                return value_1 + newSpn;
            }
        }
    }
}
