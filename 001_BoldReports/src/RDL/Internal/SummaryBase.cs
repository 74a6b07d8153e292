/*
 * Provides the running summaries that a report engine feeds value by value. Each type takes values
 * through Combine, merges another partial summary of the same type through CombineSummary, clears
 * itself with Reset and yields its aggregate from GetResult. GetInstance hands back a fresh, empty
 * summary of the same kind. Clone, where present, copies the collected state into a new object.
 * The collected fields are marked for Json.NET, so a summary in progress can be written out and
 * read back with its totals intact.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Builds a population variance from a running sum of squares, a running sum and a count, so no
    /// individual values are stored.
    /// </summary>
    [JsonObject]
    class DoubleVariancePSummary : SummaryBase, IReportClone
    {
        [JsonProperty]
        internal double sumX2;
        [JsonProperty]
        internal double sumX;
        [JsonProperty]
        internal int n;
        public override string ToString()
        {
            return "DoubleVariance";
        }
        /// <summary>
        /// A null still advances n without adding to either sum, so in the result it weighs in like
        /// a zero. Non-null values are converted to double from their string form.
        /// </summary>
        public override void Combine(object other)
        {
            if (other != null)
            {
                double otherValue = Convert.ToDouble(other.ToString());
                sumX2 += otherValue * otherValue;
                sumX += otherValue;
            }
            n++;
        }
        /// <summary>
        /// Adds the other partial result's three accumulators to this one's; if other is a
        /// different summary type, the cast throws.
        /// </summary>
        public override void CombineSummary(SummaryBase other)
        {
            DoubleVariancePSummary summary = (DoubleVariancePSummary)other;
            sumX2 += summary.sumX2;
            sumX += summary.sumX;
            n += summary.n;
        }
        public override void Reset()
        {
            sumX2 = 0;
            sumX = 0;
            n = 0;
        }
        /// <summary>
        /// Uses (Σx² − (Σx)²/n)/n. For 2 and 4: sumX2 = 20, sumX = 6 and n = 2, so (20 − 36/2)/2 =
        /// 1. With fewer than two counted values it returns a boxed int 0 rather than a double.
        /// </summary>
        public override object GetResult()
        {
            if (n < 2)
            {
                return 0;
            }
            return (sumX2 - ((sumX * sumX) / n)) / n;
        }
        public override SummaryBase GetInstance()
        {
            return new DoubleVariancePSummary();
        }
        public object Clone()
        {
            DoubleVariancePSummary clone = new DoubleVariancePSummary();
            clone.sumX2 = sumX2;
            clone.sumX = sumX;
            clone.n = n;
            return clone;
        }
    }

    /// <summary>
    /// Averages numeric input, keeping a double total and a decimal total apart and counting every
    /// value added to either.
    /// </summary>
    [JsonObject]
    class DoubleAverageSummary : SummaryBase, IReportClone
    {
        [JsonProperty]
        internal double doubleTotal;
        [JsonProperty]
        internal decimal decimalTotal;
        [JsonProperty]
        internal int count;
        public override string ToString()
        {
            return "DoubleAverage";
        }
        /// <summary>
        /// Doubles are added directly. Other numeric types, and anything whose string form parses
        /// as a double, are converted to double. A value that matches no branch, including null, is
        /// skipped and not counted.
        /// </summary>
        public override void Combine(object other)
        {
            double number;

            if (other is double)
            {
                this.doubleTotal += (double)other;
                this.count++;
            }
            else if (other is int || other is short || other is byte || other is float || other is int || other is long || (other != null && double.TryParse(other.ToString(), out number)))
            {
                this.doubleTotal += Convert.ToDouble(other);
                this.count++;
            }
            else if (other is decimal)
            {
                this.decimalTotal += Convert.ToDecimal(other);
                this.count++;
            }
        }
        public override void CombineSummary(SummaryBase other)
        {
            DoubleAverageSummary summary = (DoubleAverageSummary)other;
            doubleTotal += summary.doubleTotal;
            decimalTotal += summary.decimalTotal;
            count += summary.count;
        }
        public override void Reset()
        {
            this.doubleTotal = 0;
            this.decimalTotal = 0;
            this.count = 0;
        }
        /// <summary>
        /// Returns null when nothing was counted. When both totals are nonzero they are summed as
        /// decimal, so 1.5m and 2.5 over 2 values give 2.0m. A nonzero double total on its own
        /// gives a double. Otherwise the decimal total is divided, so all-zero input yields 0m.
        /// </summary>
        public override object GetResult()
        {
            if(count ==0)
            {
                return null;
            }
            if (this.decimalTotal != 0 && this.doubleTotal != 0)
            {
                return (this.decimalTotal + (decimal)this.doubleTotal) / this.count;
            }
            else if (this.decimalTotal == 0 && this.doubleTotal != 0)
            {
                return this.doubleTotal / this.count;
            }
            else
            {
                return this.decimalTotal / this.count;
            }
        }
        public override SummaryBase GetInstance()
        {
            return new DoubleAverageSummary();
        }
        public object Clone()
        {
            DoubleAverageSummary clone = new DoubleAverageSummary();
            clone.doubleTotal = doubleTotal;
            clone.decimalTotal = decimalTotal;
            clone.count = count;
            return clone;
        }
    }

    /// <summary>
    /// Sums numbers of mixed types. It also tracks whether only nulls were seen and whether any
    /// text failed to parse, which lead GetResult to return null or "#Error".
    /// </summary>
    [JsonObject]
    class DoubleTotalSummary : SummaryBase, IReportClone
    {
        /// <summary>
        /// Set by a non-empty string that doesn't parse as a double; GetResult then returns
        /// "#Error" whatever the totals are.
        /// </summary>
        [JsonProperty]
        private bool hasSummaryError;
        /// <summary>
        /// True while every value so far has been null. A null that arrives after a counted value
        /// is counted itself and leaves this false.
        /// </summary>
        [JsonProperty]
        private bool hasOnlyNull;
        [JsonProperty]
        private int valueCount;
        [JsonProperty]
        internal double doubleTotal;
        [JsonProperty]
        internal decimal decimalTotal;
        public override string ToString()
        {
            return "DoubleTotal";
        }
        /// <summary>
        /// Integral types and float are widened to double, a TimeSpan adds its tick count, a
        /// decimal goes to the decimal total, and strings are parsed. An empty string or any other
        /// type adds nothing. For the input null then 5, the null sets hasOnlyNull, and 5 is
        /// counted and clears it.
        /// </summary>
        public override void Combine(object other)
        {
            if (other == null && this.valueCount == 0)
                this.hasOnlyNull = true;
            else
            {
                this.valueCount++;
                this.hasOnlyNull = false;
            }

            if (other is double)
                this.doubleTotal += (double)other;
            else if (other is int || other is short || other is byte || other is float || other is int || other is long)
                this.doubleTotal += Convert.ToDouble(other);
            else if (other is decimal)
                this.decimalTotal += Convert.ToDecimal(other);
            else if (other is TimeSpan)
                this.doubleTotal += ((TimeSpan)other).Ticks;

            if (other is string && !string.IsNullOrEmpty((string)other))
            {
                double result = 0;
                if (double.TryParse(other.ToString(), out result))
                    this.doubleTotal += result;
                else
                    this.hasSummaryError = true;
            }
        }
        /// <summary>
        /// Passes the other summary's double total, or null if it saw only nulls, through Combine as
        /// one value, so it counts once toward valueCount; its decimal total and error flag are added.
        /// </summary>
        public override void CombineSummary(SummaryBase other)
        {
            DoubleTotalSummary summary = (DoubleTotalSummary)other;
            this.Combine(summary.hasOnlyNull ? (object)null : summary.doubleTotal);
            this.decimalTotal += summary.decimalTotal;
            this.hasSummaryError |= summary.hasSummaryError;
        }
        public override void Reset()
        {
            this.hasSummaryError = false;
            this.hasOnlyNull = false;
            this.valueCount = 0;
            this.doubleTotal = 0;
            this.decimalTotal = 0;
        }
        /// <summary>
        /// Checks the error flag first, then the all-null case, then applies the same mixed-total
        /// rule as the average: a decimal 1.5m plus a double 2 returns 3.5m.
        /// </summary>
        public override object GetResult()
        {
            if (this.hasSummaryError)
                return "#Error";
            if (this.hasOnlyNull)
                return null;
            if (this.decimalTotal != 0 && this.doubleTotal != 0)
                return this.decimalTotal + (decimal)this.doubleTotal;
            else if (this.decimalTotal == 0 && this.doubleTotal != 0)
                return this.doubleTotal;
            else
                return this.decimalTotal;
        }
        /// <summary>
        /// Clears the error flag on this instance as well as returning a fresh, empty summary.
        /// </summary>
        public override SummaryBase GetInstance()
        {
            this.hasSummaryError = false;
            return new DoubleTotalSummary();
        }
        public object Clone()
        {
            DoubleTotalSummary clone = new DoubleTotalSummary();
            clone.decimalTotal = decimalTotal;
            clone.doubleTotal = doubleTotal;
            clone.hasSummaryError = hasSummaryError;
            clone.hasOnlyNull = hasOnlyNull;
            clone.valueCount = valueCount;
            return clone;
        }
    }

    [JsonObject]
    class IntTotalSummary : SummaryBase, IReportClone
    {
        [JsonProperty]
        internal int total;
        public override string ToString()
        {
            return "IntTotal";
        }
        /// <summary>
        /// Int and short values are added as they are. Double and decimal values are cut toward
        /// zero first, so 2.9 adds 2 and −2.9 adds −2. Other types are ignored.
        /// </summary>
        public override void Combine(object other)
        {
            if (other is int || other is short)
            {
                this.total += Convert.ToInt32(other);
            }
            else if (other is double || other is decimal)
            {
                this.total += (int)Convert.ToDouble(other);
            }
        }
        /// <summary>
        /// Folds the other total in through Combine, which receives it as an int.
        /// </summary>
        public override void CombineSummary(SummaryBase other)
        {
            this.Combine(((IntTotalSummary)other).total);
        }
        public override void Reset()
        {
            this.total = 0;
        }
        public override object GetResult()
        {
            return this.total;
        }
        public override SummaryBase GetInstance()
        {
            return new IntTotalSummary();
        }
        public object Clone()
        {
            IntTotalSummary clone = new IntTotalSummary();
            clone.total = total;
            return clone;
        }
    }

    [JsonObject]
    class DecimalTotalSummary : SummaryBase
    {
        [JsonProperty]
        internal decimal total;
        public override string ToString()
        {
            return "DecimalTotal";
        }
        /// <summary>
        /// Decimals are added directly and the listed numeric types are converted; null, strings
        /// and other types are ignored.
        /// </summary>
        public override void Combine(object other)
        {
            if (other is decimal)
            {
                this.total += (decimal)other;
            }
            else if (other is double || other is int || other is short || other is byte || other is float || other is int || other is long)
            {
                this.total += Convert.ToDecimal(other);
            }
        }
        public override void CombineSummary(SummaryBase other)
        {
            this.Combine(((DecimalTotalSummary)other).total);
        }
        public override void Reset()
        {
            this.total = 0;
        }
        public override object GetResult()
        {
            return this.total;
        }
        public override SummaryBase GetInstance()
        {
            return new DecimalTotalSummary();
        }
    }

    /// <summary>
    /// Keeps every combined value in arrival order; the result is whichever value was added first.
    /// </summary>
    [JsonObject]
    class FirstSummary : SummaryBase
    {
        [JsonProperty]
        internal List<object> list = new List<object>();
        [JsonProperty]
        internal object count;
        public override string ToString()
        {
            return "First";
        }
        public override void Combine(object other)
        {
            this.list.Add(other);
        }
        public override void CombineSummary(SummaryBase other)
        {
            this.list.AddRange(((FirstSummary)other).list);
        }
        public override void Reset()
        {
            this.list.Clear();
        }
        /// <summary>
        /// Returns null when no value was combined. A null that was combined first is also returned
        /// as null.
        /// </summary>
        public override object GetResult()
        {
            if (this.list.Count == 0)
            {
                return null;
            }
            return this.list.First();
        }
        public override SummaryBase GetInstance()
        {
            return new FirstSummary();
        }
    }

    /// <summary>
    /// Keeps every combined value in order and returns the most recent one.
    /// </summary>
    [JsonObject]
    class LastSummary : SummaryBase, IReportClone
    {
        [JsonProperty]
        internal List<object> list = new List<object>();
        [JsonProperty]
        internal object count;
        public override string ToString()
        {
            return "Last";
        }
        public override void Combine(object other)
        {
            this.list.Add(other);
        }
        public override void CombineSummary(SummaryBase other)
        {
            this.list.AddRange(((LastSummary)other).list);
        }
        public override void Reset()
        {
            this.list.Clear();
        }
        public override object GetResult()
        {
            if (this.list.Count == 0)
            {
                return null;
            }
            return this.list.Last();
        }
        public override SummaryBase GetInstance()
        {
            return new LastSummary();
        }
        /// <summary>
        /// ToList copies the list, so later Combine calls on one object don't change the other. The
        /// stored values themselves are shared.
        /// </summary>
        public object Clone()
        {
            LastSummary clone = new LastSummary();
            clone.count = count;
            clone.list = list != null ? list.ToList() : null;
            return clone;
        }
    }

    /// <summary>
    /// Keeps every combined value so it can return the one that came before the latest.
    /// </summary>
    [JsonObject]
    class PreviousSummary : SummaryBase, IReportClone
    {
        [JsonProperty]
        internal List<object> list = new List<object>();
        [JsonProperty]
        internal object count;
        public override string ToString()
        {
            return "Previous";
        }
        public override void Combine(object other)
        {
            this.list.Add(other);
        }
        public override void CombineSummary(SummaryBase other)
        {
            this.list.AddRange(((PreviousSummary)other).list);
        }
        public override void Reset()
        {
            this.list.Clear();
        }
        /// <summary>
        /// For a, b, c this returns b. With fewer than two values there is no previous one, so it
        /// returns null.
        /// </summary>
        public override object GetResult()
        {
            if (this.list.Count < 2)
            {
                return null;
            }
            return this.list[this.list.Count - 2];
        }
        public override SummaryBase GetInstance()
        {
            return new PreviousSummary();
        }
        public object Clone()
        {
            PreviousSummary clone = new PreviousSummary();
            clone.count = count;
            // Copies the list so the clone and the original grow independently.
            clone.list = list != null ? list.ToList() : null;
            return clone;
        }
    }

    /// <summary>
    /// Counts Combine calls whatever the value, null included, so the result is the running row
    /// number since the last Reset.
    /// </summary>
    [JsonObject]
    class RowNumberSummary : SummaryBase, IReportClone
    {
        [JsonProperty]
        internal int count;
        public override string ToString()
        {
            return "RowNumber";
        }
        public override void Combine(object other)
        {
            this.count++;
        }
        public override void CombineSummary(SummaryBase other)
        {
            this.count += ((RowNumberSummary)other).count;
        }
        public override void Reset()
        {
            this.count = 0;
        }
        public override object GetResult()
        {
            return this.count;
        }
        public override SummaryBase GetInstance()
        {
            return new RowNumberSummary();
        }
        public object Clone()
        {
            RowNumberSummary clone = new RowNumberSummary();
            clone.count = count;
            return clone;
        }
    }

    /// <summary>
    /// Counts values since the last Reset and reports whether the current one repeats an earlier
    /// one.
    /// </summary>
    [JsonObject]
    class HideDuplicateSummary : SummaryBase, IReportClone
    {
        [JsonProperty]
        internal int count;
        public override string ToString()
        {
            return "HideDuplicate";
        }
        public override void Combine(object other)
        {
            this.count++;
        }
        public override void CombineSummary(SummaryBase other)
        {
            this.count += ((HideDuplicateSummary)other).count;
        }
        public override void Reset()
        {
            this.count = 0;
        }
        /// <summary>
        /// Returns false for the first value after a Reset and true from the second on: one Combine
        /// gives false, two give true.
        /// </summary>
        public override object GetResult()
        {
            if (count > 1)
            {
                return true;
            }
            return false;
        }

        public override SummaryBase GetInstance()
        {
            return new HideDuplicateSummary();
        }
        public object Clone()
        {
            HideDuplicateSummary clone = new HideDuplicateSummary();
            clone.count = count;
            return clone;
        }
    }
}
