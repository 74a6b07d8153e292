namespace Syncfusion.Reports.EJ.Server
{
    /// <summary>
    /// Specifies the type of a catalog item read through a <see cref="ReportServer"/>.
    /// </summary>
    internal enum ItemTypeEnum
    {
        /// <summary>
        /// An item of a type the report server names but the designer does not use.
        /// </summary>
        Unknown,

        /// <summary>
        /// A folder.
        /// </summary>
        Folder,

        /// <summary>
        /// A report.
        /// </summary>
        Report,

        /// <summary>
        /// A shared data source.
        /// </summary>
        DataSource,

        /// <summary>
        /// A shared dataset.
        /// </summary>
        DataSet
    }
}
