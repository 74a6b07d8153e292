/*
 * Helpers for map color ranges and for splitting a value range into classes. GetColors builds an
 * off-screen WPF Rectangle filled with a vertical LinearGradientBrush and samples it through
 * GetColorAtPoint. GetColorAtPoint projects a point onto the gradient axis, finds the two stops
 * around it and interpolates their channels. The interval methods fill from/to arrays through ref
 * parameters: GetEqualIntervals splits by equal width, GetEqualDistributionIntervals by equal
 * counts of sorted values, and GetOptimalIntervals by Jenks natural breaks from GetJenksBreaks.
 * The last two fall back to equal widths for small inputs, round inner boundaries through
 * GetRoundedAverage, and on their own paths put the caller's from and to values back at the two
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows;
using BoldReports.RDL.Internal;
using System.Globalization;
using Newtonsoft.Json;

namespace BoldReports.RDL.Utils
{
    [JsonObject]
    internal class MapUtils
    {
        /// <summary>
        /// Get the Colors start from startcolor to endcolor 
        /// </summary>
        /// <param name="startColor"></param>
        /// <param name="middleColor"></param>
        /// <param name="endColor"></param>
        /// <param name="colorCount"></param>
        /// <returns></returns>
        internal Color[] GetColors(Color startColor, Color middleColor, Color endColor, int colorCount)
        {
            // colorCount must be at least 1. With 0, the write to colorArray[0] below throws; with
            // 1, the loop is skipped and the only entry ends as endColor.
            Color[] colorArray = new Color[colorCount];
            Rectangle gradientRectangle;
            // The rectangle is never shown; GetColorAtPoint reads only its Width, Height and Fill.
            // A height of colorCount lets sample Y values scale directly to gradient offsets.
            gradientRectangle = new Rectangle()
            {
                Width = 1,
                Height = colorCount,
            };
            LinearGradientBrush lgBrush = new LinearGradientBrush();
            // Relative points (0.5,0) to (0.5,1) run the gradient from top to bottom, so the
            // offset depends only on Y.
            lgBrush.StartPoint = new Point(0.5, 0);
            lgBrush.EndPoint = new Point(0.5, 1);
            GradientStop startGradientStop = new GradientStop();
            startGradientStop.Color = startColor;
            startGradientStop.Offset = 0;
            lgBrush.GradientStops.Add(startGradientStop);
            // A middle color whose text is #00FFFFFF, fully transparent white, is treated as
            // absent and gives a two-stop gradient.
            if (middleColor.ToString() != "#00FFFFFF")
            {
                GradientStop middleGradientStop = new GradientStop();
                middleGradientStop.Color = middleColor;
                middleGradientStop.Offset = 0.5;
                lgBrush.GradientStops.Add(middleGradientStop);
            }
            GradientStop endGradientStop = new GradientStop();
            endGradientStop.Color = endColor;
            endGradientStop.Offset = 1;
            lgBrush.GradientStops.Add(endGradientStop);
            gradientRectangle.Fill = lgBrush;

            colorArray[0] = startColor;
            for (int i = 1; i < colorCount; i++)
            {
                // Sample i sits at Y = i*colorCount/(colorCount-1), which is offset
                // i/(colorCount-1). With colorCount 5 the Y values are 1.25, 2.5, 3.75 and 5,
                // giving offsets 0.25, 0.5, 0.75 and 1.
                colorArray[i] = GetColorAtPoint(gradientRectangle, new Point(1, (double)i * colorCount / (colorCount - 1)));
            }
            // Both ends are exact colors: index 0 is startColor and the last sample is replaced by
            // endColor.
            colorArray[colorCount - 1] = endColor;
            return colorArray;
        }

        /// <summary>
        /// Get the desired colors used for Fill gradient of MapPolygon
        /// </summary>
        /// <param name="theRec"></param>
        /// <param name="thePoint"></param>
        /// <returns></returns>
        internal Color GetColorAtPoint(Rectangle theRec, Point thePoint)
        {
            // The cast throws InvalidCastException unless the rectangle's Fill is a
            // LinearGradientBrush.
            var gBrush = (LinearGradientBrush)theRec.Fill;
            //the original point
            var Py = thePoint.Y;
            var Px = thePoint.X;
            //get brush start point 
            var ps = gBrush.StartPoint;
            // Start and end points are scaled by the rectangle's size, treating them as relative
            // coordinates.
            double x1 = ps.X * theRec.Width;
            double y1 = ps.Y * theRec.Height;
            Point p1 = new Point(x1, y1);
            var pe = gBrush.EndPoint;
            //get brush end point
            double x2 = pe.X * theRec.Width;
            double y2 = pe.Y * theRec.Height;
            Point p2 = new Point(x2, y2);
            //the point on the line to estimate the gradient offset
            Point p3 = new Point();
            // p3 is the foot of the perpendicular from the sample point onto the gradient line.
            // Horizontal and vertical lines are handled separately, since their slopes are zero or
            // undefined; GetColors always takes the vertical branch.
            if (y1 == y2)
            {
                p3 = new Point(Px, y1);
            }
            else if (x1 == x2)
            {
                p3 = new Point(x1, Py);
            }
            else
            {
                //get the slope
                double k1 = (y2 - y1) / (x2 - x1);
                //get the vertical slope
                double k2 = (-1) / k1;
                //get b in the linear equation line y=kx+b
                double b1 = y1 - k1 * x1;
                // b2 makes the perpendicular pass through the sample point, and intersecting it
                // with the gradient line gives p3.
                double b2 = Py - k2 * Px;
                //get x
                double x = (b2 - b1) / (k1 - k2);
                //get y
                double y = k1 * x + b1;
                p3 = new Point(x, y);
            }
            // The offset is the signed distance from the start to p3, divided by the gradient
            // length. In GetColors with colorCount 5 and Y 2.5: p1 is (0.5,0), p2 is (0.5,5) and
            // p3 is (0.5,2.5), so the offset is 2.5/5 = 0.5.
            double order1 = dist(p3, p1, p2);
            double order2 = dist(p2, p1, p2);
            //get the calculated gradient offset of the desired point
            double order = order1 / order2;
            //get the max gradient offset
            double maxOrder = gBrush.GradientStops.Max(n => n.Offset);
            // Points past either end of the gradient are clamped to the outermost stop offsets, so
            // they take the first or last stop's color.
            if (order > maxOrder)
            {
                order = maxOrder;
            }
            //get the min gradient offset
            double minOrder = gBrush.GradientStops.Min(n => n.Offset);
            if (order < minOrder)
            {
                order = minOrder;
            }
            //get the start gradientstop
            GradientStop startStop = gBrush.GradientStops.Where(n => n.Offset <= order).OrderBy(n => n.Offset).Last();
            //get the end gradientstop
            GradientStop endStop = gBrush.GradientStops.Where(n => n.Offset >= order).OrderBy(n => n.Offset).First();
            //normalize the offset value
            float norOrder = 0;
            // Avoids dividing by zero when both bracketing stops share an offset.
            if (startStop.Offset != endStop.Offset)
            {
                norOrder = (float)((order - startStop.Offset) / (endStop.Offset - startStop.Offset));
            }
            //calculate the a,r,g,b value of the point color in the linear algorithm
            //if InterpolationMode is SRgbLinearInterpolation
            Color ncolor = new Color();
            // Each channel is start + (end - start) * t, truncated by the byte cast. Because t
            // lies between 0 and 1, the result stays in 0..255; for example, R from 0 to 200 at t
            // 0.5 gives 100.
            if (gBrush.ColorInterpolationMode != ColorInterpolationMode.ScRgbLinearInterpolation)
            {
                byte A = (byte)((endStop.Color.A - startStop.Color.A) * norOrder + startStop.Color.A);
                byte R = (byte)((endStop.Color.R - startStop.Color.R) * norOrder + startStop.Color.R);
                byte G = (byte)((endStop.Color.G - startStop.Color.G) * norOrder + startStop.Color.G);
                byte B = (byte)((endStop.Color.B - startStop.Color.B) * norOrder + startStop.Color.B);
                ncolor = Color.FromArgb(A, R, G, B);
                return ncolor;
            }
            //if InterpolationMode is ScRgbLinearInterpolation
            return ncolor;
        }
        /// <summary>
        /// Get the function value that represent the distant
        /// </summary>
        /// <param name="px"></param>
        /// <param name="po"></param>
        /// <param name="pf"></param>
        /// <returns></returns>
        private double dist(Point px, Point po, Point pf)
        {
            // Plain Euclidean distance from po to px.
            double distantValue = Math.Sqrt((px.Y - po.Y) * (px.Y - po.Y) + (px.X - po.X) * (px.X - po.X));
            // The distance is made negative when px lies on the opposite side of po from pf,
            // compared by Y, or by X when the Y values are equal. Points before the gradient start
            // thus get negative offsets, which are then clamped.
            if ((px.Y < po.Y && pf.Y > po.Y) || (px.Y > po.Y && pf.Y < po.Y) || (px.Y == po.Y && px.X < po.X && pf.X > po.X) || (px.Y == po.Y && px.X > po.X && pf.X < po.X))
            {
                distantValue = -distantValue;
            }
            return distantValue;
        }
        /// <summary>
        /// Get equaldistance interval fromvalues and tovalues
        /// </summary>
        /// <param name="fieldType"></param>
        /// <param name="sortedList"></param>
        /// <param name="fromValue"></param>
        /// <param name="toValue"></param>
        /// <param name="intervalCount"></param>
        /// <param name="fromValues"></param>
        /// <param name="toValues"></param>
        internal void GetEqualDistributionIntervals(System.Type fieldType, List<object> sortedList, object fromValue, object toValue, int intervalCount, ref object[] fromValues, ref object[] toValues)
        {
            // The caller's bounds are kept so they can replace the first from value and the last
            // to value at the end.
            object originalFromValue = fromValue;
            object originalToValue = toValue;
            // Get equal intervals.
            if (sortedList.Count == 0)
            {
                // With no data values, this falls back to equal-width intervals over
                // fromValue..toValue.
                GetEqualIntervals(fieldType, fromValue, toValue, intervalCount, ref fromValues, ref toValues);
                return;
            }

            // Get interval without duplicates.
            if (intervalCount > sortedList.Count)
            {
                // The interval count is capped at the number of values.
                intervalCount = sortedList.Count;
            }

            if (intervalCount < 2)
            {
                // For one interval (or zero), numeric bounds are widened to two significant
                // digits. The average of a value with itself is that value, floored for the lower
                // bound and ceilinged for the upper, so 1234 becomes 1200 and 1300.
                fromValue = this.GetRoundedAverage(fieldType, fromValue, fromValue, true);
                toValue = this.GetRoundedAverage(fieldType, toValue, toValue, false);
                GetEqualIntervals(fieldType, fromValue, toValue, intervalCount, ref fromValues, ref toValues);

                return;
            }

            fromValues = new object[intervalCount];
            toValues = new object[intervalCount];

            // Get a range of from values and to values.
            double step = (double)sortedList.Count / (double)fromValues.Length;

            // Get first from values i.e sortedList[0] and it's to values.
            double counter = step;
            fromValues[0] = this.GetRoundedAverage(fieldType, sortedList[0], sortedList[0], true);
            // Each inner boundary is the rounded average of the two values around position
            // counter. Math.Round rounds halves to even, so counter 2.5 reads indices 2 and 2, and
            // counter 7.5 reads indices 6 and 8.
            object toValue1 = this.GetRoundedAverage(fieldType, sortedList[(int)Math.Round(counter - 1)], sortedList[(int)Math.Round(counter)], true);
            toValues[0] = toValue1;

            for (int intervalIndex = 1; intervalIndex < fromValues.Length - 1; intervalIndex++)
            {
                counter += step;
                // Each interval starts where the previous one ended, so the intervals are
                // contiguous.
                fromValues[intervalIndex] = toValue1;
                toValue1 = this.GetRoundedAverage(fieldType, sortedList[(int)Math.Round(counter - 1)], sortedList[(int)Math.Round(counter)], true);
                toValues[intervalIndex] = toValue1;
            }

            // Get last from values i.e sortedList[Last] and it's to values.
            fromValues[fromValues.Length - 1] = toValue1;
            toValues[fromValues.Length - 1] = this.GetRoundedAverage(fieldType, sortedList[sortedList.Count - 1], sortedList[sortedList.Count - 1], false);
            // The rounded first from value and last to value computed above are overwritten here
            // by the caller's original bounds.
            fromValues[0] = originalFromValue;
            toValues[toValues.Length - 1] = originalToValue;
        }

        internal void GetEqualIntervals(System.Type fieldType, object fromValue, object toValue, int intervalCount, ref object[] fromValues, ref object[] toValues)
        {
            // The arrays are always replaced. With intervalCount 0 they are empty and only the
            // final guard below has anything to check.
            fromValues = new object[intervalCount];
            toValues = new object[intervalCount];
            if (fieldType == typeof(int) || fieldType == typeof(Int16) || fieldType == typeof(long))
            {
                // short and long values are also read through Convert.ToInt32, which throws
                // OverflowException for values outside the int range.
                int min = Convert.ToInt32(fromValue);
                int max = Convert.ToInt32(toValue);
                // The step is rounded to a whole number, so the intervals may not reach toValue.
                // For example, 0 to 10 in 3 gives step 3 and [0,3], [3,6], [6,9], before the last
                // upper bound is reset to 10.
                int step = (int)Math.Round((double)(max - min) / (double)fromValues.Length);
                int value = min;

                for (int index = 0; index < fromValues.Length; index++)
                {
                    fromValues[index] = value;
                    toValues[index] = value + step;
                    value += step;
                }
            }
            else if (fieldType == typeof(double))
            {
                // Unboxing needs a boxed double exactly. The range is stepped in decimal, so
                // repeated additions stay exact in base ten: adding 0.1 three times gives 0.3.
                decimal min = (decimal)((double)fromValue);
                decimal max = (decimal)((double)toValue);
                decimal step = (max - min) / fromValues.Length;
                decimal value = min;

                for (int index = 0; index < fromValues.Length; index++)
                {
                    fromValues[index] = (double)value;
                    toValues[index] = (double)(value + step);
                    value += step;
                }
            }
            else if (fieldType == typeof(decimal))
            {
                decimal min = (decimal)fromValue;
                decimal max = (decimal)toValue;
                decimal step = (max - min) / fromValues.Length;
                decimal value = min;

                for (int index = 0; index < fromValues.Length; index++)
                {
                    fromValues[index] = value;
                    toValues[index] = value + step;
                    value += step;
                }
            }
            else if (fieldType == typeof(DateTime))
            {
                DateTime min = (DateTime)fromValue;
                DateTime max = (DateTime)toValue;
                TimeSpan range = max - min;
                // Tick division truncates, so the last interval can fall short by a few ticks
                // until its upper bound is reset below.
                TimeSpan step = new TimeSpan(range.Ticks / fromValues.Length);
                DateTime value = min;

                for (int index = 0; index < fromValues.Length; index++)
                {
                    fromValues[index] = value;
                    toValues[index] = value + step;
                    value += step;
                }
            }
            else if (fieldType == typeof(TimeSpan))
            {
                TimeSpan min = (TimeSpan)fromValue;
                TimeSpan max = (TimeSpan)toValue;
                TimeSpan range = max - min;
                TimeSpan step = new TimeSpan(range.Ticks / fromValues.Length);
                TimeSpan value = min;

                for (int index = 0; index < fromValues.Length; index++)
                {
                    fromValues[index] = value;
                    toValues[index] = value + step;
                    value += step;
                }
            }

            if (toValues.Length != 0)
            {
                // The last upper bound becomes the caller's toValue, which also absorbs rounding
                // in the step. For field types not listed above, every other slot stays null.
                toValues[toValues.Length - 1] = toValue;
            }
        }

        internal string ToStringInvariant(object fieldValue)//ToStringInvariant
        {
            if (fieldValue == null)
            {
                return string.Empty;
            }
            if (fieldValue is IConvertible)
            {
                // IConvertible values become text with the invariant culture, so 1.5 becomes "1.5"
                // whatever the current culture.
                return ((string)((IConvertible)fieldValue).ToType(typeof(string), CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
            }

            return fieldValue.ToString();
        }

        /// <summary>
        /// Get optimal intervals.
        /// </summary>
        /// <param name="fieldType"></param>
        /// <param name="sortedList"></param>
        /// <param name="fromValue"></param>
        /// <param name="toValue"></param>
        /// <param name="intervalCount"></param>
        /// <param name="fromValues"></param>
        /// <param name="toValues"></param>
        internal void GetOptimalIntervals(System.Type fieldType, List<object> sortedList, object fromValue, object toValue, int intervalCount, ref object[] fromValues, ref object[] toValues)
        {
            // Backup original values.
            object originalFromValue = fromValue;
            object originalToValue = toValue;

            // Get equal intervals.
            if (sortedList.Count == 0 || ToStringInvariant(fromValue) == ToStringInvariant(toValue))
            {
                GetEqualIntervals(fieldType, fromValue, toValue, intervalCount, ref fromValues, ref toValues);
                return;
            }

            // Jenks breaks are used only with at least 4 intervals; fewer intervals (floored at 1)
            // use equal widths.
            intervalCount = Math.Min(intervalCount, sortedList.Count);
            if (intervalCount < 4)
            {
                if (intervalCount < 1)
                    intervalCount = 1;
                GetEqualIntervals(fieldType, fromValue, toValue, intervalCount, ref fromValues, ref toValues);
                return;
            }

            // The count is also capped at three less than the number of values, so Jenks needs at
            // least 7 values. For example, 8 values with 6 intervals become 5, while 6 values drop
            // to 3 and fall back below.
            if (intervalCount > sortedList.Count - 3)
            {
                int count = sortedList.Count - 3;
                intervalCount = count;

            }

            if (intervalCount < 4)
            {
                if (intervalCount < 1)
                    intervalCount = 1;
                GetEqualIntervals(fieldType, fromValue, toValue, intervalCount, ref fromValues, ref toValues);
                return;
            }
            List<object> list = new List<object>();

            for (int i = 0; i < sortedList.Count; i++)
            {
                // Values are converted to the field type with the invariant culture before
                // GetJenksBreaks turns them into doubles.
                list.Add(Convert.ChangeType(sortedList[i], fieldType, CultureInfo.InvariantCulture));
            }

            // GetJenksBreaks can return fewer limits than intervalCount, because non-positive
            // limits are dropped, so the output arrays are sized from its result.
            int[] classLimit = GetJenksBreaks(list, intervalCount);
            fromValues = new object[classLimit.Length];
            toValues = new object[classLimit.Length];
            fromValues[0] = this.GetRoundedAverage(fieldType, sortedList[0], sortedList[0], true);
            // Boundary i is the rounded average of sortedList[limit-1] and sortedList[limit].
            // These reads use sortedList directly, not the converted list.
            object fromValueTemp = this.GetRoundedAverage(fieldType, sortedList[classLimit[0] - 1], sortedList[classLimit[0]], true);
            toValues[0] = fromValueTemp;

            for (int index = 1; index < fromValues.Length - 1; index++)
            {
                fromValues[index] = fromValueTemp;
                fromValueTemp = this.GetRoundedAverage(fieldType, sortedList[classLimit[index] - 1], sortedList[classLimit[index]], true);
                toValues[index] = fromValueTemp;
            }

            fromValues[fromValues.Length - 1] = fromValueTemp;
            toValues[fromValues.Length - 1] = this.GetRoundedAverage(fieldType, sortedList[sortedList.Count - 1], sortedList[sortedList.Count - 1], false);
            // As in GetEqualDistributionIntervals, the outer bounds are replaced by the caller's
            // originals.
            fromValues[0] = originalFromValue;
            toValues[toValues.Length - 1] = originalToValue;
        }

        internal int[] GetJenksBreaks(List<object> list, int itervalCount)//GetJenksBreaks
        {
            int length = list.Count;
            // DateTime and TimeSpan become tick counts. Everything else is parsed from its
            // ToString() text, and both the formatting and the parsing use the current culture.
            double[] array = list.Select(s => s is DateTime ? (double)((DateTime)s).Ticks : s is TimeSpan ? (double)((TimeSpan)s).Ticks : double.Parse(s.ToString())).ToArray();
            // matrix1[l][k] holds the 1-based position where the last class begins in the best
            // k-class split of the first l values. matrix_2[l][k] holds that split's total sum of
            // squared deviations. Row 0 is allocated but never filled.
            double[][] matrix1 = new double[length + 1][];
            double[][] matrix_2 = new double[length + 1][];
            double variance = 0.0;

            for (int lcount = 0; lcount <= length; lcount++)
            {
                matrix1[lcount] = new double[itervalCount + 1];
                matrix_2[lcount] = new double[itervalCount + 1];
            }
            for (int icount = 1; icount <= itervalCount; icount++)
            {
                // One value in any number of classes costs 0 and starts at position 1. Longer
                // prefixes start at double.MaxValue, so any real cost replaces them.
                matrix1[1][icount] = 1;
                matrix_2[1][icount] = 0;
                for (int lcount = 2; lcount <= length; lcount++)
                {
                    matrix_2[lcount][icount] = double.MaxValue;
                }
            }
            for (int lcount = 2; lcount <= length; lcount++)
            {
                double sumOfSquare = 0;
                double tempSum = 0;
                double[] m1_positions = matrix1[lcount];
                double[] m2_positions = matrix_2[lcount];
                // vallen is the size of the last class, grown backwards from the end of the
                // prefix. The running sum and sum of squares give its squared deviation as
                // sumOfSquare - tempSum²/vallen; for values 2 and 4 that is 20 - 36/2 = 2.
                for (int vallen = 1; vallen <= lcount; vallen++)
                {
                    int lowerLengthIndex = lcount - vallen;
                    double listValue = array[lowerLengthIndex];
                    sumOfSquare += (listValue * listValue);
                    tempSum += listValue;
                    variance = sumOfSquare - ((tempSum * tempSum) / vallen);
                    if (lowerLengthIndex != 0)
                    {

                        double[] lowerValues = matrix_2[lowerLengthIndex];
                        for (int icount = 2; icount <= itervalCount; icount++)
                        {
                            // The cost of k classes is this last class plus the best k-1 classes
                            // over the values before it. The >= lets a later, larger last class
                            // win ties.
                            if (m2_positions[icount] >= variance + lowerValues[icount - 1])
                            {
                                m1_positions[icount] = lowerLengthIndex + 1;
                                matrix_2[lcount][icount] = variance + lowerValues[icount - 1];
                            }
                        }
                    }
                }
                // After the loop, variance covers the whole prefix, which is the cost of a single
                // class.
                m1_positions[1] = 1;
                matrix_2[lcount][1] = variance;
            }
            List<object> limits = new List<object>();
            int k = length;
            // Backtracking: the last class starts at 1-based position s, so s-2 is the 0-based
            // index of the last value of the class before it. k then shrinks to the s-1 values
            // before that class, and non-positive indexes are skipped.
            for (int icount = itervalCount; icount >= 2; icount--)
            {
                int index = (int)matrix1[k][icount] - 2;
                if (index > 0)
                {
                    limits.Insert(0, index);
                }
                k = Math.Max((int)matrix1[k][icount] - 1, 0);
            }
            // The final limit is the index of the last value. Because earlier limits are inserted
            // at the front, the array is ascending.
            limits.Add(list.Count - 1);
            return limits.Cast<int>().ToArray();
        }


        /// <summary>
        /// Get rounded value.
        /// </summary>
        /// <param name="fieldType"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="floor"></param>
        /// <returns></returns>
        private object GetRoundedAverage(System.Type fieldType, object value1, object value2, bool floor)
        {
            // After averaging, non-zero numbers are rounded to two significant digits. log is the
            // truncated base-10 exponent and pow is 10^(log-1).
            if (fieldType == typeof(int) || fieldType == typeof(Int16) || fieldType == typeof(long))
            {
                int min = Convert.ToInt32(value1);
                int max = Convert.ToInt32(value2);

                // Example: 1230 and 1250 average to 1240; log is 3 and pow is 100, so 12.4 floors
                // to 12, giving 1200, or ceilings to 13, giving 1300.
                double value = min + (0.5 * (max - min));

                if (value != 0)
                {
                    int log = (int)Math.Log10(Math.Abs(value));
                    double pow = Math.Pow(10, log - 1);
                    value = value / pow;

                    if (floor)
                    { value = Math.Floor(value); }
                    else
                    { value = Math.Ceiling(value); }

                    value = value * pow;
                }

                // The cast truncates, so a result like 3.5 (from 3 and 4) returns 3.
                return (int)value;
            }
            else if (fieldType == typeof(double))
            {
                double min = (double)value1;
                double max = (double)value2;
                double result = min + (0.5 * (max - min));
                if (result == 0) return result;
                // For magnitudes below 1 the truncated log is 0 or negative: 0.0456 gives log -1
                // and pow 0.01, and floors to 0.04.
                int log = (int)Math.Log10(Math.Abs(result));
                double pow = Math.Pow(10, log - 1);
                result = result / pow;

                if (floor)
                { result = Math.Floor(result); }
                else
                { result = Math.Ceiling(result); }

                return result * pow;
            }
            else if (fieldType == typeof(decimal))
            {
                decimal min = (decimal)value1;
                decimal max = (decimal)value2;
                decimal result = min + ((decimal)0.5 * (max - min));
                if (result == 0)
                {
                    return result;
                }
                else
                {
                    // The exponent is found through double and the ceiling goes through double
                    // too, while the floor stays in decimal.
                    int log = (int)Math.Log10((double)Math.Abs(result));
                    decimal pow = (decimal)Math.Pow(10, (log - 1));
                    result = result / pow;

                    if (floor)
                    { result = Math.Floor(result); }
                    else
                    { result = (decimal)Math.Ceiling((double)result); }

                    return result * pow;
                }
            }
            else if (fieldType == typeof(DateTime))
            {
                // Dates are only averaged; floor is ignored and no rounding applies.
                DateTime min = (DateTime)value1;
                DateTime max = (DateTime)value2;
                TimeSpan range = max - min;
                TimeSpan year = new TimeSpan(range.Ticks / 2);
                return min + year;
            }
            else
            {
                // Any other field type reaches this branch and must hold TimeSpan values, or
                // unboxing throws InvalidCastException.
                TimeSpan min = (TimeSpan)value1;
                TimeSpan max = (TimeSpan)value2;
                TimeSpan range = max - min;
                TimeSpan year = new TimeSpan(range.Ticks / 2);
                return min + year;
            }

        }
    }
}
