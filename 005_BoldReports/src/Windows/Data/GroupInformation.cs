/*
 * Holds one report group found in a query builder's group expressions: the group's name, the field
 * it groups on, the expression text, and sort and toggle details that AddGroupModel fills in
 * later.
 */
namespace BoldReports.Data
{
    public class GroupInformation
    {
        public GroupInformation()
        {
            GroupName = string.Empty;
            GroupFieldName = string.Empty;
            GroupExpressions = string.Empty;
            IsChildGroup = false;
        }
        public string GroupFieldName { get; set; }
        public string GroupName { get; set; }
        public string GroupExpressions { get; set; }
        public bool IsChildGroup { get; set; }

        public string SortField { get; set; }

        public string SortDirection { get; set; }

        public bool IsToggleHidden { get; set; }
        /// <summary>
        /// Resets the strings to empty and IsChildGroup to false. It is a plain method, called for
        /// each entry by QueryBuilderModel.Dispose.
        /// </summary>
        public void Dispose()
        {
            GroupName = string.Empty;
            GroupFieldName = string.Empty;
            GroupExpressions = string.Empty;
            IsChildGroup = false;
            SortField = string.Empty;
            SortDirection = string.Empty;
        }
    }
}
