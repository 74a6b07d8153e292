/*
 * Collects what a query builder needs to describe a report item: query text, aggregation fields,
 * group information, toggle and chart details, and field types. AddGroupModel reads a tablix
 * member's group through reflection, so it works with any member type that exposes Group and
 * TablixMembers properties. It merges the fields named in the group's expressions into a
 * GroupInformation list. Dispose disposes each aggregation field and group entry, then drops the
 * lists and the toggle and chart objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;

namespace BoldReports.Data
{
    public class QueryBuilderModel : IDisposable
    {
        public QueryBuilderModel()
        {
            // The lists and the toggle and chart holders start empty rather than null. Query and
            // DataSetFieldTypes stay null until a caller sets them.
            this.Query = null;
            this.AggregationFields = new List<AggregationField>();
            this.GroupExpressions = new List<GroupInformation>();
            this.ToggleInformation = new ToggleInformation();
            this.ChartInformation = new ChartInformation();
        }
        public string Query { get; set; }
        public List<AggregationField> AggregationFields { get; set; }
        public List<GroupInformation> GroupExpressions { get; set; }
        public ToggleInformation ToggleInformation { get; set; }
        public Dictionary<string, string> DataSetFieldTypes { get; set; }
        public ChartInformation ChartInformation { get; set; }
        internal ModelType ItemType { get; set; }

        /// <summary>
        /// Add model based on group
        /// </summary>
        public void AddGroupModel<T>(T member, List<GroupInformation> groupInformation, bool isChildGroup)
        {
            // Access the Group property using reflection
            var groupProperty = typeof(T).GetProperty("Group");
            // typeof(T) is the declared type, so Group is looked up there rather than on the
            // member's runtime type. A missing Group or GroupExpressions property ends in the
            // early return below.
            var group = groupProperty?.GetValue(member);

            // Access the GroupExpressions property using reflection
            var groupExpProperty = group?.GetType().GetProperty("GroupExpressions");
            var groupExpression = groupExpProperty?.GetValue(group) as IEnumerable<object>;
            if (groupExpression == null)
                return;

            // Check if the GroupExpressions is of type List<Expression> or List<GroupExpression>
            var isExpressionsGroup = groupExpression is BoldReports.RDL.DOM.GroupExpressions;

            // Create a regex pattern to match fields in group expressions
            Regex regex = new Regex(@"(?<=Fields!)\w+(?=\.Value)");

            // Convert the enumerable to a list of objects
            var groupExpressionList = groupExpression.ToList();
                
            // The hidden state comes only from the first child member's Visibility.Hidden,
            // compared to "true" ignoring case. A value such as "=Parameters!Show.Value" leaves it
            // false.
            bool isToggleVisibilityHidden = false;

            var groupTablixMembersProperty = typeof(T).GetProperty("TablixMembers");
            var groupTablixMembers = groupTablixMembersProperty?.GetValue(member) as IList;

            if (groupTablixMembers != null && groupTablixMembers.Count > 0)
            {
                var tablixMember = groupTablixMembers[0];
                var visibilityProp = tablixMember.GetType().GetProperty("Visibility");
                var visibility = visibilityProp?.GetValue(tablixMember);
                var hiddenValue = visibility?.GetType().GetProperty("Hidden")?.GetValue(visibility) as string;

                if (string.Equals(hiddenValue, "true", StringComparison.OrdinalIgnoreCase))
                {
                    isToggleVisibilityHidden = true;
                }
            }

            // Only the first field in each expression is taken: "=Fields!Country.Value &
            // Fields!City.Value" gives "Country". Expressions with no Fields!x.Value reference,
            // such as "=1", are skipped.
            foreach (var exp in groupExpressionList)
            {
                // Get the sort direction and value using reflection
                var sortDirection = exp.GetType().GetProperty("Direction")?.GetValue(exp);
                // Value is tried first, then Expression; a property that is missing or not a
                // string counts as absent.
                string expValue = exp.GetType().GetProperty("Value")?.GetValue(exp) as string
                                ?? exp.GetType().GetProperty("Expression")?.GetValue(exp) as string;
                if (!string.IsNullOrEmpty(expValue))
                {
                    Match match = regex.Match(expValue);
                    if (match.Success)
                    {
                        // Update the existing group information if the group field name matches
                        if (!isExpressionsGroup && groupInformation.Count > 0)
                        {
                            // For a collection that is not a GroupExpressions, entries already
                            // present get the sort field, direction and hidden flag. A field with
                            // no entry is ignored, so the call that adds the groups must come
                            // before the one carrying sort expressions.
                            var grp = groupInformation.FirstOrDefault(g => g.GroupFieldName == match.Value);
                            if (grp != null)
                            {
                                grp.SortField = match.Value;
                                grp.SortDirection = sortDirection as string;
                                grp.IsToggleHidden = isToggleVisibilityHidden;
                            }
                        }
                        // Add new group information if it does not exist
                        else if (groupInformation != null && !groupInformation.Any(g => g.GroupFieldName == match.Value))
                        {
                            // New entries come from a GroupExpressions collection or from an empty
                            // list, and a field already listed is not added twice. The group must
                            // be a BoldReports.RDL.DOM.Group here, or reading Name throws.
                            groupInformation.Add(new GroupInformation
                            {
                                GroupName = (group as BoldReports.RDL.DOM.Group).Name,
                                GroupFieldName = match.Value,
                                GroupExpressions = expValue,
                                IsChildGroup = isChildGroup,
                                IsToggleHidden = isToggleVisibilityHidden
                            });
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            // Query becomes empty rather than null. The two lists are cleared and then set to
            // null, so any use after Dispose must check for null.
            Query = string.Empty;
            if (AggregationFields != null)
            {
                foreach (AggregationField aggregationField in AggregationFields)
                {
                    aggregationField.Dispose();
                }
                AggregationFields.Clear();
                AggregationFields = null;
            }
            if (GroupExpressions != null)
            {
                foreach (GroupInformation groupExpr in GroupExpressions)
                {
                    groupExpr.Dispose();
                }
                GroupExpressions.Clear();
                GroupExpressions = null;
            }
            if (ToggleInformation != null)
            {
                ToggleInformation = null;
            }
            if (ChartInformation != null)
            {
                ChartInformation = null;
            }
        }
    }
}
