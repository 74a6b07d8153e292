/*
 * Builds the group tree for a data region by walking every row once and filing it under each group
 * in GroupCollection. Within one row, groups are visited in collection order. Row groups are
 * remembered by name in one map and other groups in another, so a child finds the value node its
 * parent created for the same row. Each node gathers the rows under it, and plain groups with
 * summary fields fold each row into summaries created on first use. RecordCount and
 * IsEmptyDataSource report how many rows were seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BoldReports.RDL.Internal
{
    using BoldReports.RDL.DOM;
    using Newtonsoft.Json;

    /// <summary>
    /// Grouping engine which process the table, list, matrix and group parent grouling.
    /// </summary>
    [JsonObject]
    internal class GroupingEngineBase : ReportingAggEngineBase
    {
        #region Public Static Member

        /// <summary>
        /// Base group information.
        /// </summary>
        [JsonProperty]
        public BaseGroupInfoCollection GroupCollection { get; set; }


        #endregion

        #region Public Methods

        /// <summary>
        /// Intialize the grouping engine.
        /// </summary>
        public void PopulateTable()
        {
            // Stays true, and RecordCount keeps its earlier value, when the data source list is
            // null.
            this.IsEmptyDataSource = true;
            // One key object is shared by every group that has no group expressions.
            KeysCalculationValues emptyKeysCalculationValues = new KeysCalculationValues();
            IEnumerable dataSourceEnu = this.DataSourceList;
            // Per-row maps from group name to the value node just created: row groups go in table,
            // other groups in collection. Both are cleared for each row, so names must be unique
            // among one row's groups, or Add throws.
            Dictionary<string, GroupValueInfo> table = new Dictionary<string, GroupValueInfo>();
            Dictionary<string, GroupValueInfo> collection = new Dictionary<string, GroupValueInfo>();
            GroupValueInfo parentInfo = null;

            if (dataSourceEnu == null)
                return;
            bool hasRow = false;

            this.RecordCount = 0;

            foreach (object o in dataSourceEnu)
            {
                hasRow = false;

                this.RecordCount += 1;
                table.Clear();
                collection.Clear();

                if (this.IsEmptyDataSource == true)
                {
                    this.IsEmptyDataSource = false;
                }

                this.Model.ExpressionEngine.Data = o;
                // Parents are looked up only among groups already visited for this row, so
                // GroupCollection must list each parent before its children. A child whose parent
                // is not found is added at top level.
                foreach (BaseGroupInfo datagroup in GroupCollection)
                {
                    if (datagroup.IsRow) hasRow = true;
                    KeysCalculationValues keysCalculationValuesInfo = emptyKeysCalculationValues;
                    parentInfo = null;

                    if (datagroup.ParentGroup != null && table.ContainsKey(datagroup.ParentGroup.Name))
                    {
                        parentInfo = table[datagroup.ParentGroup.Name];
                    }
                    else if (datagroup.ParentGroup != null && collection.Keys.Contains(datagroup.ParentGroup.Name))
                    {
                        parentInfo = collection[datagroup.ParentGroup.Name];
                    }
                    if (datagroup.GroupExpressions != null)
                    {
                        List<IComparable> groupKeyValues = new List<IComparable>();
                        foreach (string expression in datagroup.GroupExpressions)
                        {
                            // Values that are not IComparable become null keys.
                            groupKeyValues.Add(this.Model.GetEvalExpression(expression) as IComparable);
                        }
                        keysCalculationValuesInfo = new KeysCalculationValues()
                        {
                            Keys = groupKeyValues
                        };
                    }

                    GroupValueInfo groupValueInfo = null;
                    bool isRowGroup = true;
                    // Once a row group has been seen for this row, later non-row groups are added
                    // as non-row entries; until then, every group is added as a row entry.
                    if (!datagroup.IsRow && hasRow)
                    {
                        isRowGroup = false;
                    }

                    if (parentInfo == null)
                    {
                        groupValueInfo = datagroup.GroupHelper.Add(keysCalculationValuesInfo, isRowGroup);
                        groupValueInfo.GroupInfo = datagroup;
                    }
                    else
                    {
                        groupValueInfo = parentInfo.GetGroupHelper(datagroup).Add(keysCalculationValuesInfo, isRowGroup);
                    }

                    if (datagroup.IsRow)
                    {
                        table.Add(datagroup.Name, groupValueInfo);
                    }
                    else
                    {
                        // A group with OrgName copies the Index of the non-row group of that name
                        // filed earlier in this row; if that group is absent, the lookup throws.
                        if (datagroup.OrgName != null)
                        {
                            groupValueInfo.Index = collection[datagroup.OrgName].Index;
                        }
                        collection.Add(datagroup.Name, groupValueInfo);
                    }

                    if (datagroup.DocumentMapKey != null)
                    {
                        groupValueInfo.DocumentMapKey = datagroup.DocumentMapKey;
                    }

                    // The row is stored at every group it passes through, so a parent node also
                    // holds all rows of its children.
                    groupValueInfo.DataSources.Add(o);

                    if (datagroup.Type == GroupType.Group && datagroup.SummaryFields != null && datagroup.SummaryFields.Count > 0)
                    {
                        List<ReportingEngineFieldValue> summaryFieldsValues = null;

                        // Summaries are created from the fields the first time a node receives a
                        // row, and are reused for its later rows.
                        if (groupValueInfo.SummaryFieldValues == null)
                        {
                            summaryFieldsValues = new List<ReportingEngineFieldValue>();

                            foreach (DataField field in datagroup.SummaryFields)
                            {
                                summaryFieldsValues.Add(new ReportingEngineFieldValue() { Field = field, Summary = field.GetSummaryInstance() });
                            }

                            groupValueInfo.SummaryFieldValues = summaryFieldsValues;
                        }
                        else
                        {
                            summaryFieldsValues = groupValueInfo.SummaryFieldValues;
                        }

                        foreach (ReportingEngineFieldValue field in summaryFieldsValues)
                        {
                            // A failing expression or combine is logged and skipped, so that row
                            // is left out of that one field's summary while the other fields still
                            // count it.
                            try
                            {
                                object value = this.Model.GetEvalExpression(field.Field.Expression);

                                if (value is ReportFieldValue)
                                {
                                    value = (value as ReportFieldValue).Value;
                                }

                                field.Summary.Combine(value);
                            }
                            catch (Exception ex)
                            {
                                ReportUtil.LogUnknownException(this.Model?.CommonProperties, "RE0584", "Table", ex, "PopulateTable", nameof(GroupingEngineBase));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dispose the Engine
        /// </summary>
        public override void DisposeEngine()
        {
            // Drops the model and group definitions, then lets the base clear the data and type
            // state.
            this.Model = null;
            this.GroupCollection = null;
            base.DisposeEngine();
        }
        #endregion
    }
}
