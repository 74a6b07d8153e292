namespace BoldReports.Web.ReportDesigner
{
    /// <summary>
    /// Specifies how a report is saved: the credentials its data sources keep depend on it.
    /// </summary>
    public enum SaveAction
    {
        /// <summary>
        /// Saved for designing: embedded credentials are not kept.
        /// </summary>
        DesignRpt,

        /// <summary>
        /// Saved to the report server.
        /// </summary>
        ServerRpt,

        /// <summary>
        /// Saved for download.
        /// </summary>
        Download,

        /// <summary>
        /// Saved for preview: credentials are embedded.
        /// </summary>
        Preview
    }

    /// <summary>
    /// Specifies the request a Report Designer sends (the <c>designerAction</c> of the request, case ignored).
    /// </summary>
    public enum DesignerAction
    {
        CategoryCatalog,
        ControlInitialization,
        CreateCategory,
        CreateDraftReport,
        CreateReportPart,
        CreateServerReport,
        CreateSharedDataSet,
        CustomBrandSettings,
        CustomReportItem,
        DBUpload,
        DataBases,
        DataDesignerState,
        DataExtensions,
        DataSetCatalog,
        DataSourceCatalog,
        DatabaseSchema,
        DownloadSharedDataSet,
        EmbeddedData,
        ExecuteQuery,
        GeoJsonToVector,
        HasDraftReport,
        HasReportPart,
        ImageLoad,
        LoadColumnData,
        LoadODBCDrivers,
        LocaleSettings,
        OpenDraftReport,
        OpenJSONReport,
        OpenReport,
        OpenReportPart,
        OpenServerReport,
        OpenXMLReport,
        PreviewReport,
        QuerySchema,
        RSGenerateToken,
        RemoveQueryTable,
        ReportCatalog,
        ReportLoad,
        ReportParameters,
        ReportPartCatalog,
        SQLQuery,
        SaveJSONReport,
        SaveReport,
        SaveReportPart,
        SaveServerReport,
        SaveSharedDataSet,
        SaveXMLReport,
        ScriptException,
        ServerInstance,
        SharedDataDetails,
        SharedDataInfo,
        SharedDataSet,
        SharedDataSource,
        TestConnection,
        ValidateAutoJoin,
        ValidateTableRelations,
        VectorToGeoJson,

        /// <summary>
        /// The name the designer service sends for <see cref="HasDraftReport"/>.
        /// </summary>
        CheckDraftReport = HasDraftReport,

        /// <summary>
        /// The name the designer service sends for <see cref="CreateDraftReport"/>.
        /// </summary>
        AutoDraftReport = CreateDraftReport
    }

    /// <summary>
    /// Specifies whether a method encrypts or decrypts the data it handles.
    /// </summary>
    public enum CryptoMode
    {
        /// <summary>
        /// Encrypts.
        /// </summary>
        Encrypt,

        /// <summary>
        /// Decrypts.
        /// </summary>
        Decrypt
    }
}
