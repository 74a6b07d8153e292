/*
 * Orders rows or groups by a list of sort expressions. Each item is filed into a tree of sort
 * helpers, one level per expression, keyed by that expression's value. The tree is then walked
 * level by level, each descending level is reversed, and the leaf item lists are joined. Groups
 * are evaluated over their row lists, with their aggregate values added to the expression engine
 * for that time.
 */
using BoldReports.RDL.DOM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BoldReports.RDL.Internal
{
    using RDL.Data;
    using Newtonsoft.Json;

    /// <summary>
    /// Sorting engine.
    /// </summary>
    [JsonObject]
    internal class SortingEngine : ReportingAggEngineBase, IDisposable
    {
        #region Public Static Members


        #endregion

        #region Internal Methods

        /// <summary>
        /// Retrive the sorted data.
        /// </summary>
        /// <param name="datasource">Group or data source to apply the sorting.</param>
        /// <param name="sortingExpressions">Report sorting expressions.</param>
        /// <returns>Sorted data</returns>
        internal IEnumerable GetSortedItemSoruce(IEnumerable datasource, List<SortExpression> sortingExpressions)
        {
            this.DataSource = datasource;

            // A null source gives null; with no sort expressions the input is returned unchanged.
            if (this.DataSourceList == null)
                return null;

            if (sortingExpressions == null || sortingExpressions.Count == 0)
            {
                return datasource;
            }
            SortingHelper sortingHelper = null;
            SortingValueInfo parentInfo = null;
            SortingValueInfo valueInfo = null;
            bool isEmptySortingEngine = true;

            // The helper is created on the first item, so an empty source leaves it null and an
            // empty list is returned.
            foreach (object o in this.DataSourceList)
            {
                if (sortingHelper == null)
                {
                    sortingHelper = new SortingHelper();
                }
                isEmptySortingEngine = false;
                parentInfo = null;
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
                    Model.ExpressionEngine.Data = o;
                }
                foreach (SortExpression sortExpression in sortingExpressions)
                {
                    KeysCalculationValues keysCalculationValuesInfo = new KeysCalculationValues();
                    keysCalculationValuesInfo.Keys = new List<IComparable>();
                    // Values that are not IComparable become null keys.
                    var keyValue = this.Model.GetEvalExpression(sortExpression.Expression) as IComparable;

                    keysCalculationValuesInfo.Keys.Add(keyValue);
                    // The first expression adds to the root helper and sets its direction; each
                    // later expression adds to the child helper of the node above, which takes
                    // that expression's direction. Example with Region then Sales: the item (East,
                    // 5) lands in the East node and in the 5 node under East.
                    if (parentInfo == null)
                    {
                        valueInfo = sortingHelper.Add(keysCalculationValuesInfo);
                        sortingHelper.SortDirection = sortExpression.SortOrder;
                    }
                    else
                    {
                        valueInfo = parentInfo.GetGroupHelper(sortExpression.SortOrder).Add(keysCalculationValuesInfo);
                    }
                    // The item is stored at every level, but only the deepest level's lists are
                    // used when flattening.
                    valueInfo.DataSources.Add(o);
                    parentInfo = valueInfo;
                }
                if (o is GroupValueInfo && (o as GroupValueInfo).FieldValues != null)
                {
                    this.Model.ExpressionEngine.RemoveAggregateFiledValume((o as GroupValueInfo).FieldValues);
                }

                this.Model.ExpressionEngine.Data = null;
            }
            List<object> values = new List<object>();
            if (!isEmptySortingEngine)
            {

                // The root is reversed here for a descending first expression; nested levels are
                // reversed in GetDataSource.
                if (sortingHelper.SortDirection == SortDirection.Descending)
                {
                    sortingHelper.InternalValues.Reverse();
                }
                foreach (SortingValueInfo sortValueInfo in sortingHelper.InternalValues)
                {
                    if (sortValueInfo.SortHelper == null)
                    {
                        values.AddRange(sortValueInfo.DataSources);
                    }
                    else
                    {
                        values.AddRange(this.GetDataSource(sortValueInfo));
                    }
                    // Nodes and helpers are disposed once read, so the tree can be flattened only
                    // once.
                    sortValueInfo.Dispose();
                }
                sortingHelper.Dispose();
            }
            return values;
        }

        /// <summary>
        /// Dispose the resource.
        /// </summary>
        public void Dispose()
        {
            this.DisposeEngine();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Get sorted data
        /// </summary>
        /// <param name="sortValueInfo">Sort expression.</param>
        /// <returns>Sorted data</returns>
        public List<object> GetDataSource(SortingValueInfo sortValueInfo)
        {
            // Recursively flattens one node. A node with child levels yields its children's items
            // in order, reversed when that level is descending. A leaf yields its own DataSources
            // list. Child nodes and the helper are disposed after use.
            if (sortValueInfo.SortHelper != null)
            {
                List<object> values = new List<object>();
                if (sortValueInfo.SortHelper.SortDirection == SortDirection.Descending)
                {
                    sortValueInfo.SortHelper.InternalValues.Reverse();
                }
                foreach (SortingValueInfo info in sortValueInfo.SortHelper.InternalValues)
                {
                    if (info.SortHelper == null)
                    {
                        values.AddRange(info.DataSources);
                    }
                    else
                    {
                        values.AddRange(this.GetDataSource(info));
                    }
                    info.Dispose();
                }
                sortValueInfo.SortHelper.Dispose();
                return values;
            }
            else
            {
                return sortValueInfo.DataSources;
            }
        }
        #endregion
    }
}
