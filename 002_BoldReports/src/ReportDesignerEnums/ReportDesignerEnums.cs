using System;

namespace BoldReports.ReportDesignerEnums
{
    /// <summary>
    /// Specifies the items shown in the designer toolbar.
    /// </summary>
    [Flags]
    public enum ToolbarItems
    {
        /// <summary>New report.</summary>
        New = 1,
        /// <summary>Open report.</summary>
        Open = 2,
        /// <summary>Save report.</summary>
        Save = 4,
        /// <summary>Cut, copy, paste, delete, undo and redo.</summary>
        Edit = 8,
        /// <summary>Zoom.</summary>
        Zoom = 16,
        /// <summary>Preview.</summary>
        Preview = 32,
        /// <summary>All items.</summary>
        All = New | Open | Save | Edit | Zoom | Preview
    }

    /// <summary>
    /// Specifies the panes shown in the configure pane.
    /// </summary>
    [Flags]
    public enum ConfigurePaneItems
    {
        /// <summary>The report's properties.</summary>
        Report = 1,
        /// <summary>The report items' properties.</summary>
        ReportItems = 2,
        /// <summary>The data pane.</summary>
        Data = 4,
        /// <summary>The parameters pane.</summary>
        Parameters = 8,
        /// <summary>All panes.</summary>
        All = Report | ReportItems | Data | Parameters
    }

    /// <summary>
    /// Specifies what the user may do with data sources and datasets.
    /// </summary>
    public enum Permission
    {
        /// <summary>Create, edit and delete.</summary>
        All,
        /// <summary>Hidden.</summary>
        Hide
    }

    /// <summary>
    /// Specifies the kind of report designed.
    /// </summary>
    public enum ReportType
    {
        /// <summary>A server report.</summary>
        RDL,
        /// <summary>A client report.</summary>
        RDLC
    }

    /// <summary>
    /// Specifies the schema version the report is saved in.
    /// </summary>
    public enum ReportVersion
    {
        /// <summary>The version the report was opened in.</summary>
        Default,
        /// <summary>RDL 2008.</summary>
        V2008,
        /// <summary>RDL 2010.</summary>
        V2010,
        /// <summary>RDL 2016.</summary>
        V2016
    }
}
