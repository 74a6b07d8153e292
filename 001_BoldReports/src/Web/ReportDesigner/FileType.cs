namespace BoldReports.Web.ReportDesigner
{
    /// <summary>
    /// Defines the FileType enumerator items.
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// Xml File.
        /// </summary>
        Xml,

        /// <summary>
        /// SDF File.
        /// </summary>
        Sdf,

        /// <summary>
        /// Image File.
        /// </summary>
        Image,

        /// <summary>
        /// RDL File.
        /// </summary>
        RDL,

        /// <summary>
        /// RDLC File.
        /// </summary>
        RDLC,

        /// <summary>
        /// Mdb File.
        /// </summary>
        Mdb,

        /// <summary>
        /// Accdb File.
        /// </summary>
        Accdb,

        /// <summary>
        /// Xls File.
        /// </summary>
        Xls,

        /// <summary>
        /// Xlsx File.
        /// </summary>
        Xlsx,

        /// <summary>
        /// Xlsm File.
        /// </summary>
        Xlsm,

        /// <summary>
        /// Xlsb File.
        /// </summary>
        Xlsb
    }
}
