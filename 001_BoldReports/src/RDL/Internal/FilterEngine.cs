/*
 * Applies a report's filter list to rows or groups, one filter after another, each filter running
 * on the items the previous one kept. Plain filters keep an item when their expression evaluates
 * to true. Select-type filters put items into buckets by evaluated value and keep whole buckets
 * for top or bottom N and top or bottom percent. While evaluating, each item becomes the
 * expression engine's current data, and a group's aggregate field values are added to the engine
 * and removed again. IsFilterCall stays true for the whole run.
 */
using BoldReports.RDL.DOM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BoldReports.RDL.Internal
{
    using Newtonsoft.Json;
    using ReportData = BoldReports.RDL.Data.ReportData;
    using FilterExp = Data.ExpFilter;

    /// <summary>
    /// Filter engine.
    /// </summary>
    [JsonObject]
    internal class FilterEngine : ReportingAggEngineBase, IDisposable
    {
        #region Internal Methods

        /// <summary>
        /// Retrive the report filters on the given group or data source.
        /// </summary>
        /// <param name="datasource">Group or data source to retrive the filter.</param>
        /// <param name="filters">Report filter associated with the group or data source.</param>
        /// <returns>Filtered data to process the expression.</returns>
        internal IEnumerable FilterItemSoruce(IEnumerable datasource, List<FilterExp> filters)
        {
            this.DataSource = datasource;
            // A null source gives null here, and the method returns before IsFilterCall is raised.
            if (this.DataSourceList == null)
                return null;
            this.Model.ExpressionEngine.IsFilterCall = true;
            if (filters != null && filters.Count > 0)
            {
                List<object> values;
                Dictionary<object, List<object>> dictionary;
                foreach (FilterExp item in filters)
                {
                    // Count used by the N and percent operators; it is evaluated again for each
                    // item, so the last item's value wins, and it stays 0 when there are no items.
                    var fieldValue = 0;
                    values = new List<object>();
                    dictionary = new Dictionary<object, List<object>>();
                    // Assigning again points DataSourceList at the list kept by the previous
                    // filter, because the setter drops the cached list when the reference changes.
                    this.DataSource = datasource;
                    var dataSourceEnu = this.DataSourceList;
                    foreach (object o in dataSourceEnu)
                    {
                        // A group is evaluated against its whole row list, with its aggregate
                        // values visible to expressions until they are removed after evaluation.
                        if (o is GroupValueInfo)
                        {
                            if ((o as GroupValueInfo).FieldValues != null)
                            {
                                this.Model.ExpressionEngine.AddAggregationFieldValue((o as GroupValueInfo).FieldValues);
                            }

                            this.Model.ExpressionEngine.Data = (o as GroupValueInfo).DataSources;
                        }
                        else
                        {
                            this.Model.ExpressionEngine.Data = o;
                        }

                        if (item.IsSelectType == false)
                        {
                            // The result is cast straight to bool, so a plain filter expression is
                            // expected to give a boolean.
                            if ((bool)Model.GetEvalExpression(item.FilterExp))
                            {
                                values.Add(o);
                            }
                        }
                        else
                        {
                            var content = Model.GetEvalExpression(item.FilterExp);

                            if (content != null)
                            {

                                // Items with equal evaluated values share one bucket in the order
                                // they are met; items whose value is null go into no bucket.
                                if (!dictionary.ContainsKey(content))
                                {
                                    dictionary.Add(content, new List<object>());
                                }

                                dictionary[content].Add(o);
                            }


                            if (item.OperatorType != FilterOperators.In)
                            {
                                fieldValue = int.Parse(Model.GetEvalExpression(item.FieldValue.ToString()).ToString());
                            }
                        }
                        if (o is GroupValueInfo && (o as GroupValueInfo).FieldValues != null)
                        {
                            this.Model.ExpressionEngine.RemoveAggregateFiledValume((o as GroupValueInfo).FieldValues);
                        }

                        this.Model.ExpressionEngine.Data = null;
                    }
                    if (item.IsSelectType)
                    {
                        // Buckets are ordered by key, descending, with the default comparer.
                        // Example with keys 10, 20, 30, 40 and N = 2: descending gives 40, 30, 20,
                        // 10; Take(2) gives 40, 30; Reverse yields the items of 30, then those of
                        // 40. BottomN reverses first and gives 10, 20.
                        if (item.OperatorType == FilterOperators.TopN)
                        {
                            var values1 = from i in dictionary orderby i.Key descending select i;

                            values = FilterList(values1.Take(fieldValue).Reverse());
                        }
                        else if (item.OperatorType == FilterOperators.BottomN)
                        {
                            var values1 = from i in dictionary orderby i.Key descending select i;

                            values = FilterList(values1.Reverse().Take(fieldValue));
                        }
                        else if (item.OperatorType == FilterOperators.TopPercent)
                        {
                            var values1 = from i in dictionary orderby i.Key descending select i;
                            // Percent counts buckets, not items, with integer division: 7 buckets
                            // at 50 percent gives 7 * 50 / 100 = 3 buckets.
                            values = FilterList(values1.Take(dictionary.Count * fieldValue / 100).Reverse());
                        }
                        else if (item.OperatorType == FilterOperators.BottomPercent)
                        {

                            var values1 = (from i in dictionary orderby i.Key descending select i).Reverse();
                            values = FilterList(values1.Take(dictionary.Count * fieldValue / 100));

                        }
                    }

                    // The kept items become the input of the next filter and, after the last one,
                    // the result.
                    datasource = new List<object>(values);
                }
            }
            this.Model.ExpressionEngine.IsFilterCall = false;
            return datasource;
        }

        /// <summary>
        /// Flattens the chosen buckets into one list, bucket by bucket, with each bucket's items in
        /// the order they were met.
        /// </summary>
        private List<object> FilterList(IEnumerable<KeyValuePair<object, List<object>>> dic)
        {
            List<object> values = new List<object>();
            if (dic != null && dic.Count() > 0)
            {
                foreach (var item in dic)
                {
                    values.AddRange(item.Value);
                }
            }
            return values;
        }

        /// <summary>
        /// Dispose the Resource
        /// </summary>
        public void Dispose()
        {
            this.DisposeEngine();
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
