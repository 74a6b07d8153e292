namespace BoldReports.ServerProcessor
{
    /// <summary>
    /// Specifies the type of a catalog item on a report server.
    /// </summary>
    /// <remarks>
    /// DataSet and DataSource name the same values as Dataset and Datasource, so a type can be
    /// given, compared and parsed by either spelling.
    /// </remarks>
    public enum ItemTypeEnum
    {
        /// <summary>
        /// A folder (category).
        /// </summary>
        Folder,

        /// <summary>
        /// A report.
        /// </summary>
        Report,

        /// <summary>
        /// A shared dataset.
        /// </summary>
        Dataset,

        /// <summary>
        /// A shared data source.
        /// </summary>
        Datasource,

        /// <summary>
        /// Items of every type.
        /// </summary>
        All,

        /// <summary>
        /// A shared dataset (same value as <see cref="Dataset"/>).
        /// </summary>
        DataSet = Dataset,

        /// <summary>
        /// A shared data source (same value as <see cref="Datasource"/>).
        /// </summary>
        DataSource = Datasource
    }
}
