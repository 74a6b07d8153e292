/*
 * Declares the contract every evaluated report item model meets. It links back to its ReportItem
 * definition and ReportModel, and carries placement, visibility, paging and error state. It
 * exposes evaluation, sizing, page-break, data and disposal operations. Because parent, container
 * and child links are all typed as this interface, whole trees of models can be walked through it
 * alone.
 */
namespace BoldReports.RDL.Data
{
    using System.Collections.Generic;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.ItemModel;
    using BoldReports.RDL.Layout;
    using BoldReports.Web;

    /// <summary>
    /// Represents an evaluated report item: the model the report model builds for each report item definition.
    /// </summary>
    internal interface IReportItemModeler
    {
        #region Properties

        ReportItem ReportItem { get; set; }

        ReportModel Model { get; set; }

        ModelType ModelType { get; set; }

        string Name { get; set; }

        string ItemName { get; set; }

        string DataSetName { get; set; }

        object DataSource { get; set; }

        /// <summary>
        /// ContainerModel and ParentModel are separate settable links upward, both typed as this
        /// interface.
        /// </summary>
        IReportItemModeler ContainerModel { get; set; }

        IReportItemModeler ParentModel { get; set; }

        /// <summary>
        /// The downward link: child modelers are held in a ReportModelContentCollection rather than
        /// a plain list.
        /// </summary>
        ReportModelContentCollection ReportItemModelers { get; set; }

        double Left { get; set; }

        double Top { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        /// <summary>
        /// ActualHeight and ActualWidth are kept apart from Height and Width, so both pairs can be
        /// held at once.
        /// </summary>
        double ActualHeight { get; set; }

        double ActualWidth { get; set; }

        bool CanGrow { get; set; }

        bool CanShrink { get; set; }

        bool Hidden { get; set; }

        bool IsHiddenDynamic { get; set; }

        bool IsRepeat { get; set; }

        bool IsSubReportChild { get; set; }

        bool IsTablixChild { get; set; }

        bool IsTablixInnerChild { get; set; }

        bool KeepTogether { get; set; }

        bool HasCumulative { get; set; }

        bool HasGlobals { get; set; }

        bool HasRenderFormat { get; set; }

        bool HasVisualization { get; set; }

        string Bookmark { get; set; }

        string DocumentMapLabel { get; set; }

        DocumentMapInfo DocumentMapInfo { get; set; }

        string ToggleItem { get; set; }

        string PageName { get; set; }

        BreakLocation PageBreak { get; set; }

        ErrorInformation ErrorInformation { get; set; }

        List<ExpFilter> ExpFilters { get; set; }

        List<BoldReports.RDL.Internal.SortExpression> ExpSorting { get; set; }

        /// <summary>
        /// PageInfo, PrintPageInfo and FlowLayoutInfo are three independent LayoutReportItemModel
        /// slots, so one modeler can hold a layout result for each at the same time.
        /// </summary>
        LayoutReportItemModel PageInfo { get; set; }

        LayoutReportItemModel PrintPageInfo { get; set; }

        LayoutReportItemModel FlowLayoutInfo { get; set; }

        int LayoutPageTopNumber { get; set; }

        int LayoutPageLeftNumber { get; set; }

        int PrintPageColumnCount { get; set; }

        #endregion

        #region Methods

        void Evaluate();

        void EvaluateItemProperties();

        void EvaluateItemBorder();

        void EvaluateUpdateSizeItemProperties();

        bool UpdateSize();

        /// <summary>
        /// Takes a ReportItemViewMode, like GetPage, GetMargin, GetPageInfo and GetPageWidths, so
        /// page results are requested per view mode.
        /// </summary>
        bool UpdatePageBreak(PageBreakInfo breakInfo, bool isWidthCall, double start, ReportItemViewMode layoutMode);

        IReportItemModeler GetModel();

        bool HasError();

        bool HasError(ErrorInformation errorInformation);

        /// <summary>
        /// Unlike both HasError overloads, this returns a string rather than a bool.
        /// </summary>
        string HasPerformanceError();

        string GetElementName();

        bool GetContainerHidden();

        bool GetContainerHasRenderFormat();

        int GetPage(int page, ReportItemViewMode viewMode);

        ReportItemLocationInfo GetMargin(int page, ReportItemViewMode viewMode);

        List<ReportPageInfo> GetPageInfo(ReportItemViewMode updateMode);

        List<double> GetPageWidths(ReportItemViewMode updateMode);

        ReportItemEvaluationItems GetReportItemEvaluationItems();

        /// <summary>
        /// GetEvalItems and SetEvalItems both return void, so evaluation state moves only through
        /// the ReportItemEvaluationItems object passed in.
        /// </summary>
        void GetEvalItems(ReportItemEvaluationItems item);

        void SetEvalItems(ReportItemEvaluationItems item);

        /// <summary>
        /// Callers may omit both arguments, which then default to null filterData and isSchema
        /// false.
        /// </summary>
        ReportDataResult GetItemData(Dictionary<string, List<string>> filterData = null, bool isSchema = false);

        /// <summary>
        /// The interface does not inherit IDisposable, so these three cleanup methods must be
        /// called explicitly.
        /// </summary>
        void DisposeEvalObjects();

        void DisposeClonedReportItemObj();

        void DisposeReportItemObj();

        #endregion
    }
}
