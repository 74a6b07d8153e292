/*
 * Orders, groups and summarizes report rows. Key objects compare themselves one position at a
 * time, using a per-position comparer such as the ascending or descending helpers when one is
 * supplied. Grouping and sorting helpers keep these keys in a sorted list beside a parallel list
 * of value holders, so each distinct key maps to exactly one bucket that collects its data
 * sources. Group metadata and group values form a tree, because a group value can own nested
 * grouping helpers, one per child group info. Summary classes take values one at a time through
 * Combine, merge partial results through CombineSummary and report through GetResult, and every
 * class carries Json attributes so its state can be serialized.
 */
namespace BoldReports.RDL.Internal
{
    using BoldReports.RDL;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Data;
    using BoldReports.Base.Utils;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Drawing.Imaging;
    using System.Xml.XPath;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;

#region Process-ChartReport

    /// <summary>
    /// Adds no members of its own to GroupingEngineBase.
    /// </summary>
    [JsonObject]
    class ChartEvalEngine : GroupingEngineBase
    {
        public ChartEvalEngine()
        {
        }

    }

    /// <summary>
    /// Ascending comparer for mixed report values. Each argument is first tried as a number; when
    /// neither argument is a string, it is then tried as a date; anything left is compared as text.
    /// Equal values return -2 rather than 0, so this comparer never reports two values as equal.
    /// </summary>
    [JsonObject]
    class AscendingComparerHelper : IComparer
    {
        int IComparer.Compare(object a, object b)
        {
            DataTypes dataType = DataTypes.String;
            double x = 0;
            double y = 0;

            // A value whose text parses as a number is replaced by the parsed double, and x and y
            // keep the parsed numbers. Example: "10" and "9" become 10 and 9, so they order
            // numerically with 9 first, whereas as text "10" would come first.
            if (a != null && double.TryParse(a.ToString(), out x))
            {
                a = x;
            }

            if (b != null && double.TryParse(b.ToString(), out y))
            {
                b = y;
            }

            // The numeric path is taken only when both sides parsed. If either side is still a
            // string, the text path wins. The date attempt runs only for the remaining cases, such
            // as DateTime objects or a null paired with a non-string.
            if (a is double && b is double)
            {
                dataType = DataTypes.Float;
            }
            else if (a is string || b is string)
            {
                dataType = DataTypes.String;
            }
            else
            {
                DateTime firstDateValue, secondDateValue;

                if (a != null && DateTime.TryParse(a.ToString(), out firstDateValue))
                {
                    a = firstDateValue;
                    dataType = DataTypes.DateTime;
                }

                if (b != null && DateTime.TryParse(b.ToString(), out secondDateValue))
                {
                    b = secondDateValue;
                    dataType = DataTypes.DateTime;
                }
            }

            // Compares the parsed doubles held in x and y, and an equal pair yields -2 instead of
            // 0.
            if (dataType == DataTypes.Float)
            {
                var first = x;
                var second = y;

                if (first != 0 || second != 0)
                {
                    var result = first.CompareTo(second);

                    if (result == 0)
                    {
                        return -2;
                    }

                    return result;
                }

                return -1;
            }

            if (dataType == DataTypes.DateTime)
            {
                DateTime first, second;

                // A side that fails to parse, including null, receives DateTime.MinValue through
                // the out parameter, so it sorts first.
                DateTime.TryParse(a != null ? a.ToString() : "", out first);
                DateTime.TryParse(b != null ? b.ToString() : "", out second);

                var result = first.CompareTo(second);

                if (result == 0)
                {
                    return -2;
                }

                return result;
            }

            // Text fallback. Null becomes an empty string, and String.CompareTo is
            // culture-sensitive. Example: null against "a" compares "" with "a" and returns a
            // negative value.
            string stringA = a != null ? a.ToString() : string.Empty;
            string stringB = b != null ? b.ToString() : string.Empty;

            if (stringA != null)
            {
                var result = stringA.CompareTo(stringB);
                if (result == 0)
                {
                    return -2;
                }

                return result;
            }

            return -1;
        }
    }

    /// <summary>
    /// Mirror of AscendingComparerHelper with every comparison result negated. Equal values return
    /// 2 instead of 0, so this comparer also never reports equality. Example: "10" against "9"
    /// compares 10 with 9, gets 1 and returns -1, which puts 10 first.
    /// </summary>
    [JsonObject]
    class DescendingComparerHelper : IComparer
    {
        int IComparer.Compare(object a, object b)
        {
            DataTypes dataType = DataTypes.String;

            double x = 0;
            double y = 0;

            if (a != null && double.TryParse(a.ToString(), out x))
            {
                a = x;
            }

            if (b != null && double.TryParse(b.ToString(), out y))
            {
                b = y;
            }

            if (a is double && b is double)
            {
                dataType = DataTypes.Float;
            }
            else if (a is string || b is string)
            {
                dataType = DataTypes.String;
            }
            else
            {
                DateTime firstDateValue, secondDateValue;

                if (a != null && DateTime.TryParse(a.ToString(), out firstDateValue))
                {
                    a = firstDateValue;
                    dataType = DataTypes.DateTime;
                }

                if (b != null && DateTime.TryParse(b.ToString(), out secondDateValue))
                {
                    b = secondDateValue;
                    dataType = DataTypes.DateTime;
                }
            }

            if (dataType == DataTypes.Float)
            {
                var first = x;
                var second = y;

                if (first != 0 || second != 0)
                {
                    var result = first.CompareTo(second) * -1;
                    if (result == 0)
                    {
                        return 2;
                    }

                    return result;
                }

                return 1;
            }

            if (dataType == DataTypes.DateTime)
            {
                DateTime first, second;

                // A side that fails to parse again becomes DateTime.MinValue, and after negation
                // it sorts last.
                DateTime.TryParse(a != null ? a.ToString() : "", out first);
                DateTime.TryParse(b != null ? b.ToString() : "", out second);

                var result = first.CompareTo(second) * -1;

                if (result == 0)
                {
                    return 2;
                }

                return result;
            }

            string stringA = a != null ? a.ToString() : string.Empty;
            string stringB = b != null ? b.ToString() : string.Empty;

            if (stringA != null)
            {
                // Uses the same culture-sensitive text comparison as the ascending helper, with
                // null read as an empty string and the sign flipped.
                var result = stringA.CompareTo(stringB) * -1;

                if (result == 0)
                {
                    return 2;
                }

                return result;
            }

            return 1;
        }
    }
#endregion


    /// <summary>
    /// Composite key for a group or sort bucket. Keys holds one value per expression, Comparers may
    /// supply an IComparer for each position, and Values holds the summaries attached to the key.
    /// </summary>
    [JsonObject]
    class KeysCalculationValues : IComparable, IEquatable<KeysCalculationValues>
    {
        public int RecordKey = -1;
        public List<IComparable> Keys { get; set; }

        public List<SummaryBase> Values { get; set; }

        public System.Collections.IComparer[] Comparers { get; set; }

        /// <summary>
        /// Compares the two key lists position by position and stops at the first position that
        /// differs. The loop runs over this key's own count. It returns 0 when obj is not a
        /// KeysCalculationValues or when this.Keys is null.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1309: Use ordinal StringComparison")]
        public int CompareTo(object obj)
        {
            int compareValue = 0;

            if (this.Keys != null)
            {
                int index = 0;
                KeysCalculationValues argKey = obj as KeysCalculationValues;

                if (argKey != null)
                {
                    while (compareValue == 0 && index < this.Keys.Count)
                    {
                        // A comparer supplied for the position takes precedence, and it receives
                        // the raw key values, nulls included.
                        if (this.Comparers != null && this.Comparers[index] != null)
                        {
                            compareValue = this.Comparers[index].Compare(this.Keys[index], argKey.Keys[index]);
                        }
                        else if (this.Keys[index] != null && argKey.Keys != null && argKey.Keys.Count > index)
                        {
                            try
                            {
                                // Values whose text matches ignoring case under the invariant
                                // culture are then compared case-insensitively, so "east" and
                                // "East" land in one bucket.
                                if (argKey.Keys[index] != null && this.Keys[index].ToString().Equals(argKey.Keys[index].ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    compareValue = string.Compare(this.Keys[index].ToString(), argKey.Keys[index].ToString(), true);
                                }
                                else if (this.Keys[index] != null && argKey.Keys[index] != null &&
                                    !this.Keys[index].GetType().Equals(argKey.Keys[index].GetType()) &&
                                    BoldReports.Base.Utils.ReportUtil.IsNumeric(this.Keys[index]) && BoldReports.Base.Utils.ReportUtil.IsNumeric(argKey.Keys[index]))
                                {
                                    // Numbers of different runtime types are widened to double
                                    // before comparing, because CompareTo on a boxed int rejects a
                                    // double argument. Example: int 5 against double 5.5 gives -1.
                                    double firstValue = Convert.ToDouble(this.Keys[index]);
                                    double secondValue = Convert.ToDouble(argKey.Keys[index]);
                                    compareValue = firstValue.CompareTo(secondValue);
                                }
                                else
                                {
                                    // Values of the same type, and non-numeric values, use their
                                    // own CompareTo. If that call throws, as with an int against a
                                    // string, the values are compared by their ordinal text.
                                    compareValue = this.Keys[index].CompareTo(argKey.Keys[index]);
                                }
                            }
                            catch
                            {
                                compareValue = string.Compare(this.Keys[index].ToString(), Convert.ToString(argKey.Keys[index]), StringComparison.Ordinal);
                            }
                        }
                        else if (argKey.Keys != null && this.Keys[index] == null && argKey.Keys[index] != null && argKey.Keys.Count > index)
                        {
                            // A null key on this side orders before a non-null key on the other
                            // side.
                            compareValue = -1;
                        }
                        else if (argKey.Keys == null || (argKey.Keys != null && argKey.Keys.Count <= index))
                        {
                            // Positions beyond the end of the other key's list count as equal.
                            compareValue = 0;
                        }
                        else
                        {
                            // Reached only when both keys at this position are null, and that case
                            // counts as equal.
                            compareValue = argKey.Keys[index] == null ? 0 : 1;
                        }

                        index++;
                    }
                }
            }

            return compareValue;
        }

        /// <summary>
        /// Joins the non-null keys with "-" and skips nulls without leaving an empty slot. Example:
        /// keys 2020, null and "East" give "2020-East". A null or empty Keys list gives an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            string sb = string.Empty;

            if (this.Keys != null)
            {
                foreach (var item in this.Keys)
                {
                    if (item != null)
                    {
                        sb += string.IsNullOrEmpty(sb) ? item.ToString() : "-" + item.ToString();
                    }
                }
            }

            return sb;
        }

        #region IEquatable Implementation

        /// <summary>
        /// Two keys are equal when both have null Keys, or when their lists have the same length
        /// and CompareTo finds no differing position. Lists of different lengths are never equal,
        /// even when every shared position matches.
        /// </summary>
        public bool Equals(KeysCalculationValues other)
        {
            KeysCalculationValues argValue = other;
            if (this.Keys == null && argValue.Keys == null)
            {
                return true;
            }
            else if (this.Keys == null || argValue.Keys == null)
            {
                return false;
            }
            else
            {
                return ((this.Keys.Count == argValue.Keys.Count) && CompareTo(argValue) == 0);
            }
        }

        #endregion
    }

    /// <summary>
    /// Keeps one GroupValueInfo per distinct key of a single group. list holds the keys in sorted
    /// order, InternalValues holds the matching group values at the same indexes, and Values holds
    /// the same group values in the order they were first created.
    /// </summary>
    [JsonObject]
    class GroupingHelper
    {
        [JsonProperty]
        internal BaseGroupInfo GroupInfo { get; set; }

        [JsonProperty]
        internal List<GroupValueInfo> Values { get; set; }

        [JsonProperty]
        internal List<GroupValueInfo> InternalValues { get; set; }

        [JsonProperty]
        private BinaryList list;

        public GroupValueInfo Add(KeysCalculationValues key)
        {
            return Add(key, false);
        }

        /// <summary>
        /// Returns the group value for key, creating it the first time the key is seen. The three
        /// lists are created together on the first call and must stay in step.
        /// </summary>
        public GroupValueInfo Add(KeysCalculationValues key, bool setIndex)
        {
            if (this.list == null)
            {
                this.list = new BinaryList();
                this.InternalValues = new List<GroupValueInfo>();
                this.Values = new List<GroupValueInfo>();
            }

            // A non-negative result is read as the index of an existing key. A negative result is
            // complemented with ~ to get the insertion point that keeps list sorted. Example: a
            // search result of -2 gives ~index of 1, so the new key and its value both go to index
            // 1.
            int index = this.list.BinarySearch(key);
            if (index >= 0)
            {
                return this.InternalValues[index];
            }

            // Each new group value takes the current GroupIndexer.Index and advances that counter
            // by one; finding an existing key never consumes a number.
            var groupValue = new GroupValueInfo { Index = GroupIndexer.Index++ };
            groupValue.DataSources = new List<object>();

            // Both lists take the insertion at the same position, so an index found in list also
            // addresses the matching group value.
            this.InternalValues.Insert(~index, groupValue);
            this.list.Insert(~index, key);

            // Values is appended to rather than inserted into, so it records creation order.
            // Example: adding B and then A leaves InternalValues as A, B and Values as B, A.
            this.Values.Add(groupValue);

            return this.InternalValues[~index];
        }

        /// <summary>
        /// Empties all three lists but nulls only list and InternalValues. The next Add sees list
        /// as null and rebuilds all three, which replaces Values as well.
        /// </summary>
        public void Dispose()
        {
            if (this.list != null)
            {
                this.list.Clear();
                this.InternalValues.Clear();
                this.Values.Clear();
            }

            this.list = null;
            this.InternalValues = null;
        }
    }

    /// <summary>
    /// Serializable description of the fields and sort settings used by a grouping scope. The four
    /// field lists start empty, while the sort-related members stay null until they are assigned.
    /// </summary>
    [JsonObject]
    class DataSetGroupInfo
    {
        [JsonProperty]
        public string UserSortName { get; set; }
        [JsonProperty]
        public Dictionary<string, List<SortExpression>> UserSortExpressions { get; set; }
        [JsonProperty]
        public List<SortExpression> SortExpressions { get; set; }
        [JsonProperty]
        public List<DataField> SummaryFields { get; set; }
        [JsonProperty]
        public List<DataField> ScopeFields { get; set; }
        [JsonProperty]
        public List<DataField> MiscellaneousFields { get; set; }
        [JsonProperty]
        public List<DataField> NonMiscellaneousFields { get; set; }
        [JsonProperty]
        public bool IsDataSetScope { get; set; }

        public DataSetGroupInfo()
        {
            this.SummaryFields = new List<DataField>();
            this.ScopeFields = new List<DataField>();
            this.MiscellaneousFields = new List<DataField>();
            this.NonMiscellaneousFields = new List<DataField>();
        }
    }
    /// <summary>
    /// List subclass marked JsonArray so that Json.NET writes it as a plain array.
    /// </summary>
    [JsonArray]
    class BaseGroupInfoCollection : List<BaseGroupInfo>
    {
    }
    /// <summary>
    /// One group definition in a group tree. It links upward through ParentGroup and holds its
    /// GroupingHelper and its GroupValues.
    /// </summary>
    [JsonObject]
    class BaseGroupInfo : DataSetGroupInfo
    {
        [JsonProperty]
        public bool IsRoot { get; set; }
        [JsonProperty]
        public bool IsRow { get; set; }
        [JsonProperty]
        public BaseGroupInfo ParentGroup { get; set; }
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string DataElementName { get; set; }
        [JsonProperty]
        public BoldReports.RDL.DOM.DataElementOutputs DataElementOutput { get; set; }
        [JsonProperty]
        public string OrgName { get; set; }
        [JsonProperty]
        public GroupType Type { get; set; }
        [JsonProperty]
        public GroupingHelper GroupHelper { get; set; }
        [JsonProperty]
        public List<string> GroupExpressions { get; set; }
        [JsonProperty]
        public string DocumentMapKey { get; set; }
        [JsonProperty]
        public List<BoldReports.RDL.Data.ExpFilter> Filters { get; set; }
        [JsonProperty]
        public List<GroupValueInfo> GroupValues { get; set; }

        /// <summary>
        /// Always null here. Derived classes can override it to expose child groups, which are
        /// serialized under the BasicGroups name.
        /// </summary>
        [JsonProperty("BasicGroups")]
        public virtual List<BaseGroupInfo> BasicGroups { get { return null; } }

        /// <summary>
        /// GroupValues is created only when ReportUtil.IsSerializer is false; otherwise it stays
        /// null until it is set.
        /// </summary>
        public BaseGroupInfo()
        {
            if (!BoldReports.Base.Utils.ReportUtil.IsSerializer)
            {
                this.GroupValues = new List<GroupValueInfo>();
            }
        }
    }

    /// <summary>
    /// This class holds the value where the group by value to store temporarily.
    /// </summary>
    [JsonObject]
    class GroupValueInfo
    {
        /// <summary>
        /// Number taken from GroupIndexer.Index when GroupingHelper.Add creates this value.
        /// </summary>
        [JsonProperty]
        public int Index { get; set; }
        [JsonProperty]
        public BaseGroupInfo GroupInfo { get; set; }
        /// <summary>
        /// Nested grouping helpers, one per child group info, created on demand by GetGroupHelper.
        /// </summary>
        [JsonProperty]
        public List<GroupingHelper> GroupHelpers { get; set; }
        [JsonProperty]
        public List<object> DataSources { get; set; }
        [JsonProperty]
        public List<ReportingEngineFieldValue> SummaryFieldValues { get; set; }
        [JsonProperty]
        public List<ReportFieldValue> FieldValues { get; set; }
        [JsonProperty]
        public string DocumentMapKey { get; set; }
        public GroupValueInfo()
        {
        }

        /// <summary>
        /// Finds the helper whose GroupInfo is the same object as groupInfo, which is reference
        /// equality because BaseGroupInfo defines no == operator. When none matches, it creates and
        /// appends one, so each group info gets at most one helper per group value.
        /// </summary>
        public GroupingHelper GetGroupHelper(BaseGroupInfo groupInfo)
        {
            if (this.GroupHelpers == null)
            {
                this.GroupHelpers = new List<GroupingHelper>();
                this.GroupHelpers.Add(new GroupingHelper() { GroupInfo = groupInfo });
                return this.GroupHelpers.Last();
            }
            else
            {
                GroupingHelper helper = null;
                for (int i = 0; i < this.GroupHelpers.Count; i++)
                {
                    if (this.GroupHelpers[i].GroupInfo == groupInfo)
                    {
                        helper = this.GroupHelpers[i];
                        break;
                    }
                }

                if (helper == null)
                {
                    var groupHelper = new GroupingHelper() { GroupInfo = groupInfo };
                    this.GroupHelpers.Add(groupHelper);
                    return groupHelper;
                }

                return helper;
            }
        }
    }

    /// <summary>
    /// This class holds the sorted value where to be sorted.
    /// </summary>
    [JsonObject]
    class SortingValueInfo
    {
        [JsonProperty]
        public SortingHelper SortHelper { get; set; }
        [JsonProperty]
        public List<object> DataSources { get; set; }

        /// <summary>
        /// Creates the SortingHelper on the first call with the given direction. Later calls return
        /// that same helper and ignore their direction argument.
        /// </summary>
        public SortingHelper GetGroupHelper(SortDirection SortDirection)
        {
            if (this.SortHelper == null)
            {
                this.SortHelper = new SortingHelper();
                this.SortHelper.SortDirection = SortDirection;
            }

            return this.SortHelper;
        }

        /// <summary>
        /// Requires DataSources to be set, as SortingHelper.Add does, because Clear is called
        /// before the reference is dropped.
        /// </summary>
        public void Dispose()
        {
            this.DataSources.Clear();
            this.DataSources = null;
            this.SortHelper = null;
        }
    }

    /// <summary>
    /// Sorting counterpart of GroupingHelper. It keeps keys sorted in list with a SortingValueInfo
    /// at the same index in InternalValues, but has no creation-order list and assigns no group
    /// indexes.
    /// </summary>
    [JsonObject]
    class SortingHelper
    {
        [JsonProperty]
        public SortDirection SortDirection { get; set; }
        [JsonProperty]
        internal List<SortingValueInfo> InternalValues { get; set; }

        [JsonProperty]
        private BinaryList list;

        public SortingValueInfo Add(KeysCalculationValues key)
        {
            if (this.list == null)
            {
                this.list = new BinaryList();
                this.InternalValues = new List<SortingValueInfo>();
            }

            // Uses the same search-and-insert scheme as GroupingHelper.Add: a match returns the
            // existing bucket, and otherwise ~index gives the position used in both lists.
            int index = this.list.BinarySearch(key);
            if (index >= 0)
            {
                return this.InternalValues[index];
            }
            var sortValue = new SortingValueInfo();
            sortValue.DataSources = new List<object>();
            this.InternalValues.Insert(~index, sortValue);
            this.list.Insert(~index, key);

            return this.InternalValues[~index];
        }

        /// <summary>
        /// Clears both lists without null checks, so it expects Add to have run at least once.
        /// </summary>
        public void Dispose()
        {
            this.InternalValues.Clear();
            this.InternalValues = null;
            this.list.Clear();
            this.list = null;
        }
    }

    /// <summary>
    /// Pairs a data source with its evaluated field values, and Dispose only drops the references.
    /// </summary>
    [JsonObject]
    class GroupEvaulatedValueInfo : IReportDispose
    {
        [JsonProperty]
        public object DataSource { get; set; }
        [JsonProperty]
        public List<ReportFieldValue> FieldValues { get; set; }

        public void Dispose()
        {
            this.DataSource = null;
            this.FieldValues = null;
        }
    }

    [JsonObject]
    class GaugeFieldsInfo
    {
        [JsonProperty]
        public List<DataField> Fields { get; set; }
    }

    #region Summary
    /// <summary>
    /// Contract for running aggregates. Combine folds in one raw value, and CombineSummary merges a
    /// partial summary of the same concrete type, since each implementation casts to its own type.
    /// Reset clears the state, GetResult reports the current value, and GetInstance returns a new,
    /// empty summary of the same kind.
    /// </summary>
    [JsonObject]
    abstract class SummaryBase
    {
        public abstract void Combine(object other);
        public abstract void Reset();
        public abstract object GetResult();
        public abstract SummaryBase GetInstance();
        public abstract void CombineSummary(SummaryBase other);
    }

    [JsonObject]
    class CountSummary : SummaryBase
    {
        [JsonProperty]
        internal int count;

        public override string ToString()
        {
            return "Count";
        }

        /// <summary>
        /// Counts only non-null values. Example: 3, null and 7 give 2.
        /// </summary>
        public override void Combine(object other)
        {
            if (other != null)
            {
                this.count++;
            }
        }

        /// <summary>
        /// Adds the other summary's count. A summary of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public override void CombineSummary(SummaryBase other)
        {
            this.count += ((CountSummary)other).count;
        }

        public override void Reset()
        {
            count = 0;
        }

        public override object GetResult()
        {
            return count;
        }

        public override SummaryBase GetInstance()
        {
            return new CountSummary();
        }
    }

    /// <summary>
    /// Keeps every non-null value, duplicates included, and counts distinct ones only in GetResult,
    /// so merging two summaries does not double-count values they share.
    /// </summary>
    [JsonObject]
    class CountDistinctSummary : SummaryBase
    {
        [JsonProperty]
        internal object count;
        [JsonProperty]
        internal List<object> list = new List<object>();

        public override string ToString()
        {
            return "CountDistinct";
        }

        public override void Combine(object other)
        {
            if (other != null)
            {
                list.Add(other);
            }
        }

        public override void CombineSummary(SummaryBase other)
        {
            this.list.AddRange(((CountDistinctSummary)other).list);
        }

        public override void Reset()
        {
            this.list.Clear();
        }

        public override object GetResult()
        {
            // Distinct uses each value's default equality, so boxed values of different types stay
            // separate. Example: 1, 1 and 2 give 2, while int 1 and double 1.0 count as two.
            return this.list.Distinct().Count();
        }

        public override SummaryBase GetInstance()
        {
            return new CountDistinctSummary();
        }
    }

    /// <summary>
    /// Minimum over numbers, decimals, text or dates. min starts null and is seeded on the first
    /// Combine with the largest decimal or double. At the end of Combine, min is set back to null
    /// if it still equals that seed.
    /// </summary>
    [JsonObject]
    class DoubleMinSummary : SummaryBase
    {
        [JsonProperty]
        internal object min;

        public override string ToString()
        {
            return "DoubleMinimum";
        }

        public override void Combine(object other)
        {
            // otherValue starts as a boxed int 0. A null or unsupported input leaves it that way,
            // and because no comparison branch matches an int, such input changes nothing.
            object otherValue = 0;
            if (min == null)
            {
                if (other is decimal)
                {
                    min = decimal.MaxValue;
                }
                else
                {
                    min = double.MaxValue;
                }
            }
            if (other is double)
            {
                otherValue = (double)other;
            }
            else if (other is int || other is short || other is byte || other is float || other is int || other is long)
            {
                // Integral types and float are widened to double so they share the double
                // comparison.
                otherValue = (double)Convert.ChangeType(other, typeof(double));
            }
            else if (other is decimal)
            {
                otherValue = (decimal)Convert.ChangeType(other, typeof(decimal));
            }
            else if (other is DateTime)
            {
                otherValue = (DateTime)other;
            }
            else if (other is string)
            {
                otherValue = (string)other;
            }
            // Doubles are compared only while min is not a date. Once a date is stored, numeric
            // input matches no branch and is ignored. Example: Combine(5) and then Combine(3)
            // leave min at 3.0.
            if (otherValue is double && !(min is DateTime))
            {
                double otherDoubleValue = (double)otherValue;
                double minDoubleValue = (double)min;
                if (minDoubleValue > otherDoubleValue)
                {
                    min = otherValue;
                }
            }
            else if (otherValue is decimal)
            {
                decimal otherDoubleValue = (decimal)otherValue;
                decimal minDoubleValue = (decimal)min;
                if (minDoubleValue > otherDoubleValue)
                {
                    min = otherValue;
                }
            }
            else if (otherValue is string)
            {
                // Text replaces a numeric min, including the seed, and after that the smaller
                // string is kept according to the culture-sensitive string.Compare.
                if (min is double)
                {
                    min = otherValue;
                }

                min = string.Compare(otherValue.ToString(), min.ToString()) > 0 ? min : otherValue;
            }
            else if (otherValue is DateTime)
            {
                // A date likewise replaces a numeric min outright; otherwise the earlier of the
                // two dates is kept.
                if (min is double)
                {
                    min = otherValue;
                }
                else
                {
                    DateTime otherDoubleValue = (DateTime)otherValue;
                    DateTime minDoubleValue = (DateTime)min;
                    min = DateTime.Compare(otherDoubleValue, minDoubleValue) > 0 ? min : otherValue;
                }
            }
            // Clears an untouched seed so that GetResult returns null when no usable value has
            // been combined. Example: Combine(null) as the first call seeds double.MaxValue,
            // changes nothing else and leaves min null.
            if (min.Equals(decimal.MaxValue) || min.Equals(double.MaxValue))
            {
                min = null;
            }
        }

        /// <summary>
        /// Merges another summary's minimum into this one. A null minimum on the other summary is
        /// replaced in that summary by double.MaxValue, so it never wins. A decimal minimum
        /// converts this min to decimal before comparing. Example: this min 4.0 and other min 2.5m
        /// give 2.5m.
        /// </summary>
        public override void CombineSummary(SummaryBase other)
        {
            DoubleMinSummary otherValue = (DoubleMinSummary)other;
            if (otherValue.min == null)
            {
                otherValue.min = double.MaxValue;
            }
            if (otherValue.min is double)
            {
                double otherDoubleValue = (double)otherValue.min;
                double minDoubleValue = (double)min;
                if (minDoubleValue > otherDoubleValue)
                {
                    min = otherDoubleValue;
                }
            }
            else if (otherValue.min is decimal)
            {
                decimal otherDoubleValue = (decimal)otherValue.min;
                if (!(min is decimal))
                {
                    min = (decimal)Convert.ChangeType(min, typeof(decimal));
                }

                decimal minDoubleValue = (decimal)min;
                if (minDoubleValue > otherDoubleValue)
                {
                    min = otherDoubleValue;
                }
            }
            else if (otherValue.min is string)
            {
                if (min is double)
                {
                    min = otherValue.min;
                }

                min = string.Compare(otherValue.min.ToString(), min.ToString()) > 0 ? min : otherValue.min;
            }
            else if (otherValue.min is DateTime)
            {
                if (min is double)
                {
                    min = otherValue.min;
                }
                else
                {
                    DateTime otherDoubleValue = (DateTime)otherValue.min;
                    DateTime minDoubleValue = (DateTime)min;
                    min = DateTime.Compare(otherDoubleValue, minDoubleValue) > 0 ? min : otherValue.min;
                }
            }
        }

        /// <summary>
        /// Stores double.MaxValue rather than null, so GetResult returns double.MaxValue until a
        /// later Combine call clears or replaces it.
        /// </summary>
        public override void Reset()
        {
            min = double.MaxValue;
        }

        public override object GetResult()
        {
            return min;
        }

        public override SummaryBase GetInstance()
        {
            return new DoubleMinSummary();
        }
    }

    /// <summary>
    /// Maximum counterpart of DoubleMinSummary. It is seeded with the smallest decimal or double,
    /// keeps the larger value, and nulls an untouched seed at the end of Combine.
    /// </summary>
    [JsonObject]
    class DoubleMaxSummary : SummaryBase
    {
        [JsonProperty]
        internal object max;

        public override string ToString()
        {
            return "DoubleMaximum";
        }

        public override void Combine(object other)
        {
            object otherValue = 0;
            if (max == null)
            {
                if (other is decimal)
                {
                    max = decimal.MinValue;
                }
                else
                {
                    max = double.MinValue;
                }
            }
            if (other is double)
            {
                otherValue = (double)other;
            }
            else if (other is int || other is short || other is byte || other is float || other is int || other is long)
            {
                otherValue = (double)Convert.ChangeType(other, typeof(double));
            }
            else if (other is decimal)
            {
                otherValue = (decimal)Convert.ChangeType(other, typeof(decimal));
            }
            else if (other is DateTime)
            {
                otherValue = (DateTime)other;
            }
            else if (other is string)
            {
                otherValue = (string)other;
            }
            // Example: Combine(2.5) and then Combine(7) leave max at 7.0. A following Combine("b")
            // replaces the numeric max with "b" before comparing.
            if (otherValue is double)
            {
                double otherDoubleValue = (double)otherValue;
                double maxDoubleValue = (double)max;
                if (maxDoubleValue < otherDoubleValue)
                {
                    max = otherValue;
                }
            }
            else if (otherValue is decimal)
            {
                decimal otherDoubleValue = (decimal)otherValue;
                decimal maxDoubleValue = (decimal)max;
                if (maxDoubleValue < otherDoubleValue)
                {
                    max = otherValue;
                }
            }
            else if (otherValue is string)
            {
                if (max is double)
                {
                    max = otherValue;
                }

                max = string.Compare(otherValue.ToString(), max.ToString()) > 0 ? otherValue : max;
            }
            else if (otherValue is DateTime)
            {
                if (max is double)
                {
                    max = otherValue;
                }
                else
                {
                    DateTime otherDoubleValue = (DateTime)otherValue;
                    DateTime maxDoubleValue = (DateTime)max;
                    max = DateTime.Compare(otherDoubleValue, maxDoubleValue) > 0 ? otherValue : max;
                }
            }

            // Clears an untouched seed so that GetResult returns null when nothing usable was
            // combined.
            if (max.Equals(decimal.MinValue) || max.Equals(double.MinValue))
            {
                max = null;
            }
        }

        /// <summary>
        /// Merges another maximum the same way DoubleMinSummary.CombineSummary merges minimums. A
        /// null on the other summary becomes double.MinValue in that summary, and a decimal maximum
        /// converts this max to decimal first.
        /// </summary>
        public override void CombineSummary(SummaryBase other)
        {
            DoubleMaxSummary otherValue = (DoubleMaxSummary)other;
            if (otherValue.max == null)
            {
                otherValue.max = double.MinValue;
            }
            if (otherValue.max is double)
            {
                double otherDoubleValue = (double)otherValue.max;
                double maxDoubleValue = (double)max;
                if (maxDoubleValue < otherDoubleValue)
                {
                    max = otherDoubleValue;
                }
            }
            else if (otherValue.max is decimal)
            {
                decimal otherDoubleValue = (decimal)otherValue.max;
                if (!(max is decimal))
                {
                    max = (decimal)Convert.ChangeType(max, typeof(decimal));
                }

                decimal maxDoubleValue = (decimal)max;
                if (maxDoubleValue < otherDoubleValue)
                {
                    max = otherDoubleValue;
                }
            }
            else if (otherValue.max is string)
            {
                if (max is double)
                {
                    max = otherValue.max;
                }

                max = string.Compare(otherValue.max.ToString(), max.ToString()) > 0 ? otherValue.max : max;
            }
            else if (otherValue.max is DateTime)
            {
                if (max is double)
                {
                    max = otherValue.max;
                }
                else
                {
                    DateTime otherDoubleValue = (DateTime)otherValue.max;
                    DateTime maxDoubleValue = (DateTime)max;
                    max = DateTime.Compare(otherDoubleValue, maxDoubleValue) > 0 ? otherValue.max : max;
                }
            }
        }

        /// <summary>
        /// Stores double.MinValue, which GetResult returns until a later Combine call clears or
        /// replaces it.
        /// </summary>
        public override void Reset()
        {
            max = double.MinValue;
        }

        public override object GetResult()
        {
            return max;
        }

        public override SummaryBase GetInstance()
        {
            return new DoubleMaxSummary();
        }
    }

    /// <summary>
    /// Sample standard deviation kept as running sums, so partial summaries merge simply by adding
    /// sumX2, sumX and n.
    /// </summary>
    [JsonObject]
    class DoubleStDevSummary : SummaryBase
    {
        [JsonProperty]
        internal double sumX2;
        [JsonProperty]
        internal double sumX;
        [JsonProperty]
        internal int n;

        public override string ToString()
        {
            return "DoubleStandardDeviation";
        }

        public override void Combine(object other)
        {
            if (other != null)
            {
                var val = Convert.ToDouble(other.ToString());
                this.sumX2 += val * val;
                this.sumX += val;
            }

            // n grows even for null input, which adds nothing to the sums, so a null is counted
            // exactly like a value of 0.
            this.n++;
        }

        public override void CombineSummary(SummaryBase other)
        {
            this.sumX2 += ((DoubleStDevSummary)other).sumX2;
            this.sumX += ((DoubleStDevSummary)other).sumX;
            this.n += ((DoubleStDevSummary)other).n;
        }

        public override void Reset()
        {
            this.sumX2 = 0;
            this.sumX = 0;
            this.n = 0;
        }

        public override object GetResult()
        {
            // Fewer than two entries give NaN, because the sample formula divides by n - 1.
            if (this.n < 2)
            {
                return double.NaN;
            }

            // Computes sqrt((sumX2 - sumX * sumX / n) / (n - 1)). Example: 2, 4 and 6 give sumX
            // 12, sumX2 56 and n 3; 56 - 48 = 8, 8 / 2 = 4, and the result is 2.
            return Math.Sqrt((this.sumX2 - this.sumX * this.sumX / this.n) / (this.n - 1));
        }

        public override SummaryBase GetInstance()
        {
            return new DoubleStDevSummary();
        }
    }

    /// <summary>
    /// Population standard deviation that uses the same running sums as DoubleStDevSummary but
    /// divides by n instead of n - 1.
    /// </summary>
    [JsonObject]
    class DoubleStDevPSummary : SummaryBase, IReportClone
    {
        [JsonProperty]
        internal double sumX2;
        [JsonProperty]
        internal double sumX;
        [JsonProperty]
        internal int n;

        public override string ToString()
        {
            return "DoubleStandardDeviationPopulation";
        }

        public override void Combine(object other)
        {
            if (other != null)
            {
                var val = Convert.ToDouble(other.ToString());
                this.sumX2 += val * val;
                this.sumX += val;
            }

            // As in the sample version, a null input is counted exactly like a value of 0.
            this.n++;
        }

        public override void CombineSummary(SummaryBase other)
        {
            this.sumX2 += ((DoubleStDevPSummary)other).sumX2;
            this.sumX += ((DoubleStDevPSummary)other).sumX;
            this.n += ((DoubleStDevPSummary)other).n;
        }

        public override void Reset()
        {
            this.sumX2 = 0;
            this.sumX = 0;
            this.n = 0;
        }

        public override object GetResult()
        {
            // Fewer than two entries return a boxed int 0 rather than a double.
            if (this.n < 2)
            {
                return 0;
            }

            // Example: 2, 4 and 6 give (56 - 48) / 3, about 2.667, and a result of about 1.633.
            return Math.Sqrt((this.sumX2 - this.sumX * this.sumX / this.n) / this.n);
        }

        public override SummaryBase GetInstance()
        {
            return new DoubleStDevPSummary();
        }

        /// <summary>
        /// Copies the three running sums into a new instance, so the copy can keep combining
        /// without affecting this one.
        /// </summary>
        public object Clone()
        {
            DoubleStDevPSummary clone = new DoubleStDevPSummary();
            clone.sumX = this.sumX;
            clone.sumX2 = this.sumX2;
            clone.n = this.n;
            return clone;
        }
    }
    #endregion
}
