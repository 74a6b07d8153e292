/*
 * Element and attribute names of the report definition schema, kept in one place so the readers
 * and writers of the object model spell them the same way. Each value is the name as it stands in
 * the XML, and the constants can be used in attribute arguments.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Names of report definition elements used by the RDL object model.
    /// </summary>
    internal static class RDLConstants
    {
        internal const string ActionInfo = "ActionInfo";
        internal const string Height = "Height";
        internal const string Hidden = "Hidden";
        internal const string InitialState = "InitialState";
        internal const string InternalLabel = "InternalLabel";
        internal const string Label = "Label";
        internal const string MarkupType = "MarkupType";
        internal const string Name = "Name";
        internal const string SortDirection = "SortDirection";
        internal const string SortExpression = "SortExpression";
        internal const string SortExpressionScope = "SortExpressionScope";
        internal const string SortTarget = "SortTarget";
        internal const string Style = "Style";
        internal const string TablixCells = "TablixCells";
        internal const string TablixRow = "TablixRow";
        internal const string TablixRows = "TablixRows";
        internal const string TextRun = "TextRun";
        internal const string TextRuns = "TextRuns";
        internal const string ToggleImage = "ToggleImage";
        internal const string ToggleItem = "ToggleItem";
        internal const string ToolTip = "ToolTip";
        internal const string UserSort = "UserSort";
        internal const string Value = "Value";
        internal const string Variable = "Variable";
        internal const string Variables = "Variables";
        internal const string Visibility = "Visibility";
        internal const string Writable = "Writable";
    }
}
