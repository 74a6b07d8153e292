using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Groups the rows of the dataset of a chart, gauge or map the way the tablix does, and makes a group instance the
    /// data context of the expressions evaluated next.
    /// </summary>
    internal static class DataRegionEvaluator
    {
        /// <summary>
        /// Gets the rows of the item's dataset: the rows handed to the item, or the rows the report read for the dataset.
        /// </summary>
        internal static IEnumerable GetRecords(ReportItemModeler item, string currentDataSetName)
        {
            IEnumerable records = null;
            if (item.DataSource is IEnumerable && (string.IsNullOrEmpty(item.DataSetName) || item.DataSetName == currentDataSetName
                || (item.ContainerModel == null && !item.IsTablixChild && !item.IsTablixInnerChild)))
            {
                records = item.DataSource as IEnumerable;
            }
            else if (item.Model.ProcessedData != null && item.Model.ProcessedData.DataSourceObjects != null && item.DataSetName != null
                && item.Model.ProcessedData.DataSourceObjects.ContainsKey(item.DataSetName))
            {
                records = item.Model.ProcessedData.DataSourceObjects[item.DataSetName];
            }
            if (records != null && item.ExpFilters != null && item.ExpFilters.Count > 0)
            {
                records = item.Model.ProcessedData.FilterItemSoruce(records, item.ExpFilters);
            }
            return records;
        }

        /// <summary>
        /// Groups the rows by the groups of the collection, whose first group is the root, computes the aggregates of each
        /// group instance and returns the instance of the root.
        /// </summary>
        internal static GroupValueInfo PopulateGroups(ReportItemModeler item, GroupingEngineBase engine, BaseGroupInfoCollection groups, IEnumerable records, out bool isEmptyDataSource)
        {
            BaseGroupInfo root = groups[0];
            foreach (BaseGroupInfo group in groups)
            {
                group.GroupHelper = null;
            }
            root.GroupHelper = new GroupingHelper() { GroupInfo = root };
            engine.Model = item.Model;
            engine.GroupCollection = groups;
            engine.DataSource = records != null ? records.Cast<object>().ToList() : new List<object>();
            engine.PopulateTable();
            isEmptyDataSource = engine.IsEmptyDataSource;
            engine.DisposeEngine();
            item.UpdateScopeSortFilter(root, root.GroupHelper, null, null);
            return root.GroupHelper.Values != null && root.GroupHelper.Values.Count > 0
                ? root.GroupHelper.Values[0] : new GroupValueInfo() { DataSources = new List<object>(), GroupInfo = root };
        }

        /// <summary>
        /// Makes a group instance the data context of the expressions evaluated next: its rows and its aggregates.
        /// </summary>
        internal static void EnterScope(ReportItemModeler item, BaseGroupInfo group, GroupValueInfo value, object data)
        {
            ExpressionEngine engine = item.Model.ExpressionEngine;
            engine.PushScope(group);
            if (value != null && value.FieldValues != null && value.FieldValues.Count > 0)
            {
                engine.AddAggregationFieldValue(value.FieldValues);
            }
            if (group.NonMiscellaneousFields != null && group.NonMiscellaneousFields.Count > 0)
            {
                if (engine.MiscellaneousValues == null)
                {
                    engine.MiscellaneousValues = new List<ReportingEngineFieldValue>();
                }
                foreach (DataField field in group.NonMiscellaneousFields)
                {
                    engine.RemoveMiscellaneousField(field);
                    engine.MiscellaneousValues.Add(new ReportingEngineFieldValue() { Field = field, Summary = field.GetSummaryInstance() });
                }
            }
            engine.Data = data;
        }

        internal static void ExitScope(ReportItemModeler item, GroupValueInfo value)
        {
            if (value != null && value.FieldValues != null && value.FieldValues.Count > 0)
            {
                item.Model.ExpressionEngine.RemoveAggregateFiledValume(value.FieldValues);
            }
            item.Model.ExpressionEngine.PopScope();
        }

        /// <summary>
        /// Evaluates an expression key to its value, unwrapping the value of a field.
        /// </summary>
        internal static object GetValue(ReportItemModeler item, string key)
        {
            if (key == null)
            {
                return null;
            }
            object value = item.GetEvalExpression(key);
            if (value is ReportFieldValue)
            {
                value = (value as ReportFieldValue).Value;
            }
            return value;
        }

        /// <summary>
        /// Evaluates an expression key to a number; a value that is not a number gives the default.
        /// </summary>
        internal static double GetDouble(ReportItemModeler item, string key, double defaultValue)
        {
            object value = GetValue(item, key);
            double result;
            if (value == null || value is string && ((string)value).Length == 0)
            {
                return defaultValue;
            }
            if (value is string)
            {
                return double.TryParse((string)value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : defaultValue;
            }
            try
            {
                return System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (System.Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Evaluates an expression key to a boolean; a value that is not a boolean gives false.
        /// </summary>
        internal static bool GetBool(ReportItemModeler item, string key)
        {
            bool result;
            return key != null && bool.TryParse(item.GetEvalExpressionString(key), out result) && result;
        }
    }
}
