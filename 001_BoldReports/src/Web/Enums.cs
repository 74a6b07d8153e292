namespace BoldReports.Web
{
    /// <summary>
    /// Specifies where the viewer's report comes from.
    /// </summary>
    public enum ProcessingMode
    {
        /// <summary>
        /// A report file or stream of the application, with data from its data sources or from the caller.
        /// </summary>
        Local,

        /// <summary>
        /// A report on a report server.
        /// </summary>
        Remote
    }

    /// <summary>
    /// Specifies the request a Report Viewer sends (the <c>reportAction</c> of the request).
    /// </summary>
    public enum ReportAction
    {
        /// <summary>
        /// Loads the report and gives its parameters and the data sources that need credentials.
        /// </summary>
        ReportLoad,

        /// <summary>
        /// Sets a parameter's values and gives the values of the parameters that depend on it.
        /// </summary>
        UpdateParameters,

        /// <summary>
        /// Sets the credentials of the report's data sources.
        /// </summary>
        SetDataSourceCredentials,

        /// <summary>
        /// Renders a page of the report as JSON.
        /// </summary>
        GetPageModel,

        /// <summary>
        /// Sorts by an interactive sort of a text box.
        /// </summary>
        Sorting,

        /// <summary>
        /// Shows or hides the items a toggle item controls.
        /// </summary>
        DrillDown,

        /// <summary>
        /// Goes to a bookmark.
        /// </summary>
        Bookmark,

        /// <summary>
        /// Gives the document map of the report.
        /// </summary>
        DocumentMapNodes,

        /// <summary>
        /// Goes to a document map node.
        /// </summary>
        DocumentMap,

        /// <summary>
        /// Changes the page size and margins.
        /// </summary>
        PageSetup,

        /// <summary>
        /// Exports the report to a file format.
        /// </summary>
        Export,

        /// <summary>
        /// Renders the report for printing.
        /// </summary>
        Print,

        /// <summary>
        /// Disposes the report kept for the viewer.
        /// </summary>
        ClearObjects
    }

    /// <summary>
    /// Specifies how a cached report expires.
    /// </summary>
    public enum CachingMode
    {
        /// <summary>
        /// Expires when it is not used for the expiry time span.
        /// </summary>
        SlidingTime,

        /// <summary>
        /// Expires at the expiry date and time.
        /// </summary>
        AbsoluteTime
    }

    /// <summary>
    /// Specifies whether a report kept in storage stays after it is cleared.
    /// </summary>
    public enum ReportCachingMode
    {
        /// <summary>
        /// The stored report is deleted when the report is cleared.
        /// </summary>
        Live,

        /// <summary>
        /// The stored report stays.
        /// </summary>
        Cache
    }

    /// <summary>
    /// Specifies the kind of a logged message.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// An error.
        /// </summary>
        Error,

        /// <summary>
        /// An information.
        /// </summary>
        Info
    }

    /// <summary>
    /// Specifies what an <see cref="Extension"/> provides.
    /// </summary>
    public enum ExtensionType
    {
        /// <summary>
        /// A data extension.
        /// </summary>
        Datasource,

        /// <summary>
        /// A custom report item.
        /// </summary>
        ReportItem
    }

    /// <summary>
    /// Specifies the data type of a report parameter.
    /// </summary>
    public enum ParamType
    {
        /// <summary>
        /// Text.
        /// </summary>
        String,

        /// <summary>
        /// True or false.
        /// </summary>
        Boolean,

        /// <summary>
        /// A date and time.
        /// </summary>
        DateTime,

        /// <summary>
        /// A whole number.
        /// </summary>
        Integer,

        /// <summary>
        /// A floating point number.
        /// </summary>
        Float
    }

    /// <summary>
    /// Specifies the input element a report parameter is shown with.
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// A text box.
        /// </summary>
        Textbox,

        /// <summary>
        /// A date (and time) picker.
        /// </summary>
        DateTime,

        /// <summary>
        /// A drop-down list of the valid values.
        /// </summary>
        ComboBox,

        /// <summary>
        /// True and false radio buttons.
        /// </summary>
        RadioButton,

        /// <summary>
        /// A list of values to check.
        /// </summary>
        MultiValue
    }
}
