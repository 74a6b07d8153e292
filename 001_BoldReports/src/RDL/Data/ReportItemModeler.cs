/*
 * Models one report item: its layout, visibility, error and navigation state, plus the shared
 * machinery the concrete models build on. During setup, expressions from the report definition are
 * turned into keys by GetExpressionKey (for visibility, actions, custom properties and borders).
 * During evaluation those keys become values through GetEvalExpression and
 * GetEvalExpressionString. A ReportException raised on either path is collected in
 * ExceptionDetails instead of being thrown, and SetErrorInformation merges the collected errors
 * into one ErrorInformation. Sizing and paging read and write the Actual sizes and one
 * LayoutReportItemModel per view mode. GetEvalItems and SetEvalItems move that state into a
 * ReportItemEvaluationItems snapshot and back, recursing into children.
 */
namespace BoldReports.RDL.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.Layout;
    using BoldReports.RDL.ItemModel;
    using Newtonsoft.Json;
    using BoldReports.Web;
    using BoldReports.ItemModels;
    using System.Collections;

    /// <summary>
    /// Every state member carries JsonProperty, so Newtonsoft serialization picks up the whole
    /// model: layout results, evaluation flags and the links to Model, ContainerModel and
    /// ReportItem.
    /// </summary>
    [JsonObject]
    internal abstract class ReportItemModeler : IReportItemModeler
    {
        #region "Events"

        /// <summary>
        /// Raised through RaiseReportItemLoaded; the base Load raises it with a null exception,
        /// meaning the load succeeded.
        /// </summary>
        public event ReportItemLoadedHandler ReportItemLoaded;

        /// <summary>
        /// Raised through RaiseReportItemEvaluated, which also sets IsEvaluateCompleted after the
        /// handlers run, whether or not anyone subscribed.
        /// </summary>
        public event ReportItemEvaluatedHanlder ReportItemEvaluated;
        #endregion

        #region "Reportitem modeler Properties"

        /// <summary>
        /// EvaluateReportItemsModels passes this down to child container-type models that have none
        /// of their own. DisposeEvalObjects sets it to null across the tree.
        /// </summary>
        [JsonProperty]
        public object DataSource { get; set; }

        /// <summary>
        /// Per-item page layout helper. UpdatePageModelFactory creates it and copies the
        /// report-level settings into it. It is discarded when the item is hidden during
        /// snapshotting and before the children are evaluated.
        /// </summary>
        [JsonProperty]
        internal PageModelFactory PageModelFactory { get; set; }

        [JsonProperty]
        public ReportToggleInfo ToggleInfo { get; set; }

        /// <summary>
        /// Set by UpdateDocumentMapModel. It also acts as the parent node for descendants that
        /// carry labels. UpdateReportNavigationInfo sets it to null once a page number has been
        /// written into it.
        /// </summary>
        [JsonProperty]
        public DocumentMapInfo DocumentMapInfo { get; set; }

        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        /// <summary>
        /// Key into Model.BookmarkInfos. UpdateBookmarkModel registers it and
        /// UpdateReportNavigationInfo fills in the page and position for it.
        /// </summary>
        [JsonProperty]
        public string Bookmark { get; set; }

        /// <summary>
        /// Cached result of UpdatePageBreak. It is reused only for a call in the same direction,
        /// width or height, as recorded in IsWidthInfo.
        /// </summary>
        [JsonProperty]
        public PageBreakInfo BreakInfo { get; set; }

        [JsonProperty]
        public List<string> ToggleItemsName { get; set; }

        [JsonProperty]
        public string DataSetName
        {
            get;
            set;
        }

        /// <summary>
        /// Created on the first AddExceptionDetails call. Evaluation errors that were caught pile
        /// up here until SetErrorInformation merges them into ErrorInformation.
        /// </summary>
        [JsonProperty]
        public List<ErrorInformation> ExceptionDetails
        {
            get;
            set;
        }

        [JsonProperty]
        public ReportModel Model
        {
            get;
            set;
        }

        [JsonProperty]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike Name, this can be replaced by a generated unique value: for tablix children in
        /// UpdateDocumentMapModel, and for chart, map and gauge copies in UpdateModel.
        /// </summary>
        [JsonProperty]
        public string ItemName
        {
            get;
            set;
        }

        [JsonProperty]
        public string ToolTip
        {
            get;
            set;
        }

        /// <summary>
        /// When this holds a non-empty Message, HasError is true. The sizing methods then use the
        /// declared Width and Height and stop further layout work.
        /// </summary>
        [JsonProperty]
        public ErrorInformation ErrorInformation
        {
            get;
            set;
        }

        [JsonProperty]
        public bool HasVisualization
        {
            get;
            set;
        }

        [JsonProperty]
        public bool HasRenderFormat
        {
            get;
            set;
        }

        /// <summary>
        /// Check the error item is not null.
        /// </summary>
        /// <param name="errorInformation"> Error Information </param>
        /// <returns> Returns true is not null. </returns>
        public bool HasError(ErrorInformation errorInformation)
        {
            // Same test as the parameterless HasError, but on any error object. GetBorderGapSize
            // uses it, for example, to check a tablix's error without going through this instance.
            return errorInformation != null && !string.IsNullOrEmpty(errorInformation.Message);
        }

        /// <summary>
        /// Chooses the placeholder text shown in place of a failed item. Only chart, tablix and map
        /// models can report a performance problem. For any other ModelType the flag stays false
        /// and the result is "#Error".
        /// </summary>
        public string HasPerformanceError()
        {
            bool isperformanceIssue = false;
            // The switch keys on the ModelType name and then casts this to the matching class, so
            // it relies on ModelType agreeing with the runtime type.
            switch (ModelType.ToString())
            {
                case "ChartModel":
                    ChartModel chartModel = this as ChartModel;
                    isperformanceIssue = chartModel.IsPerformanceIssue;
                    break;
                case "TablixModel":
                    TablixModel tablixModel = this as TablixModel;
                    isperformanceIssue = tablixModel.IsPerformanceIssue;
                    break;
                case "MapModel":
                    MapModel mapModel = this as MapModel;
                    isperformanceIssue = mapModel.IsPerformanceIssue;
                    break;
            }
            if (isperformanceIssue)
                return "#Performance Problem";
            return "#Error";
        }

        public bool HasError()
        {
            if (ErrorInformation == null)
                return false;

            return !string.IsNullOrEmpty(ErrorInformation.Message);
        }

        /// <summary>
        /// Returns DataElementName when one is set, otherwise Name.
        /// </summary>
        public string GetElementName()
        {
            if (!string.IsNullOrEmpty(ReportItem.DataElementName))
            {
                // For text boxes, spaces are replaced by underscores before the name check, so
                // "Unit Price" is checked as "Unit_Price". When ReportUtil.ItemNameHasCLSCompliant
                // returns true, an error is thrown instead of returning the name.
                if (ReportUtil.ItemNameHasCLSCompliant(ReportItem is TextBox ? ReportItem.DataElementName.Replace(" ", "_") : ReportItem.DataElementName))
                    throw ReportUtil.UpdateException(Model?.CommonProperties, "RE0060", ReportItem.DataElementName);
                return ReportItem.DataElementName;
            }

            return ReportItem.Name;
        }

        /// <summary>
        /// Converts the exception, raises the report-level exception event, and stores the event's
        /// return value as Handled. Any earlier ErrorInformation is replaced, not added to; use
        /// AddExceptionDetails to accumulate errors.
        /// </summary>
        internal void AddException(Exception ex)
        {
            ErrorInformation errorInformation = ReportUtil.GetErrorInformation(ex);
            errorInformation.Handled = Model.RaiseReportExceptionEvent(errorInformation.Code, errorInformation.Message, null, errorInformation.Detail, ReportUtil.MethodName, ReportUtil.ClassName);
            this.ErrorInformation = errorInformation;
        }

        internal void AddExceptionDetails(ErrorInformation ex)
        {
            // The list is created on first use, so ExceptionDetails stays null for items that
            // never failed, and SetErrorInformation then does nothing.
            if (this.ExceptionDetails == null)
                this.ExceptionDetails = new List<ErrorInformation>();

            this.ExceptionDetails.Add(ex);
        }

        #endregion

        #region "Properties"

        [JsonProperty]
        public bool CanGrow
        {
            get;
            set;
        }

        [JsonProperty]
        public bool CanShrink
        {
            get;
            set;
        }

        [JsonProperty]
        public bool IsLoaded
        {
            get;
            set;
        }

        [JsonProperty]
        public bool IsSubReportChild
        {
            get;
            set;
        }

        /// <summary>
        /// Page numbers at which this item's layout starts vertically and horizontally. The left
        /// one seeds PageModelFactory.LayoutLeftStartPage. Both are carried through the evaluation
        /// snapshot for visible items only.
        /// </summary>
        [JsonProperty]
        public int LayoutPageTopNumber { get; set; }

        [JsonProperty]
        public int LayoutPageLeftNumber { get; set; }

        [JsonProperty]
        public bool HasParentToggle { get; set; }

        [JsonProperty]
        public bool ResetPageNumber { get; set; }

        [JsonProperty]
        public bool HasGlobals { get; set; }

        [JsonProperty]
        public bool Hidden
        { get; set; }

        /// <summary>
        /// Set by RaiseReportItemEvaluated and copied into the evaluation snapshot together with
        /// IsUpdateSizeCompleted.
        /// </summary>
        [JsonProperty]
        public bool IsEvaluateCompleted { get; set; }

        [JsonProperty]
        public bool IsEvaluateStarted { get; set; }

        [JsonProperty]
        public bool IsUpdateSizeStarted { get; set; }

        [JsonProperty]
        public bool IsUpdateSizeCompleted { get; set; }

        /// <summary>
        /// True when visibility depends on an expression or a toggle. A hidden item with this flag
        /// takes zero size in UpdateHeight and UpdateWidth; without it, the hidden item keeps its
        /// declared size.
        /// </summary>
        [JsonProperty]
        public bool IsHiddenDynamic { get; set; }

        [JsonProperty]
        public string PageName { get; set; }

        [JsonProperty]
        public bool IsToggle { get; set; }

        /// <summary>
        /// Drives HasPerformanceError, the print-column rule in GetMargin, the unique-name rule in
        /// UpdateModel and which children receive DataSource.
        /// </summary>
        [JsonProperty]
        public ModelType ModelType
        {
            get;
            set;
        }

        /// <summary>
        /// Enclosing item in the layout tree. GetContainerHidden, GetContainerHasRenderFormat and
        /// the document-map lookup walk this chain upward.
        /// </summary>
        [JsonProperty]
        public IReportItemModeler ContainerModel
        {
            get;
            set;
        }

        [JsonProperty]
        public IReportItemModeler ParentModel
        {
            get;
            set;
        }


        /// <summary>
        /// Can hold descendants at several depths in one flat list, because GetItemModels appends
        /// each clone's own modelers. For that reason, direct children are picked out by
        /// ContainerModel == this.
        /// </summary>
        [JsonProperty]
        public ReportModelContentCollection ReportItemModelers
        {
            get;
            set;
        }

        [JsonProperty]
        public BreakLocation PageBreak
        {
            get;
            set;
        }

        [JsonProperty]
        public bool KeepTogether
        {
            get;
            set;
        }

        #endregion

        #region "Report Item Properties"

        [JsonProperty]
        public ReportItem ReportItem
        {
            get;
            set;
        }

        #endregion

        #region "Interface Members"

        /// <summary>
        /// Gets or sets the value of left position
        /// </summary>
        [JsonProperty]
        public double Left
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of Top position
        /// </summary>
        [JsonProperty]
        public double Top
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of width
        /// </summary>
        [JsonProperty]
        public double Width
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of height
        /// </summary>
        [JsonProperty]
        public double Height
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of Actual Height of the ReportItem
        /// </summary>
        [JsonProperty]
        public double ActualHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of Actual width of the ReportItem
        /// </summary>
        [JsonProperty]
        public double ActualWidth
        {
            get;
            set;
        }


        /// <summary>
        /// Number of print-page columns this item spans. GetMargin uses it as a modulus; zero turns
        /// the column rule off.
        /// </summary>
        [JsonProperty]
        public int PrintPageColumnCount { get; set; }

        #endregion

        #region "DynamicListModelers"

        [JsonProperty]
        public List<ExpFilter> ExpFilters { get; set; }

        [JsonProperty]
        public List<SortExpression> ExpSorting { get; set; }

        #endregion

        #region "Expression Mode Properties"

        /// <summary>
        /// PrintPageInfo, PageInfo and FlowLayoutInfo hold the layout results for the Print, Normal
        /// and Flow view modes. GetMargin and GetPage pick one of them by mode.
        /// </summary>
        [JsonProperty]
        public LayoutReportItemModel PrintPageInfo { get; set; }

        [JsonProperty]
        public LayoutReportItemModel PageInfo { get; set; }

        [JsonProperty]
        public LayoutReportItemModel FlowLayoutInfo { get; set; }

        [JsonProperty]
        public bool IsTablixChild
        {
            get;
            set;
        }

        [JsonProperty]
        public bool IsTablixInnerChild
        {
            get;
            set;
        }

        [JsonProperty]
        public bool IsRepeat
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Snapshot most recently applied by SetEvalItems. GetEvalItems sets it back to null after
        /// capturing a fresh one.
        /// </summary>
        [JsonProperty]
        public ReportItemEvaluationItems EvaluationItems { get; set; }


        /// <summary>
        /// Gets or sets the value of ToggleItem
        /// </summary>
        [JsonProperty]
        public string ToggleItem
        {
            get;
            set;
        }

        [JsonProperty]
        public bool HasHyphenText
        {
            get;
            set;
        }

        [JsonProperty]
        public bool HasCumulative
        {
            get;
            set;
        }


        #region "Loading Method"
        /// <summary>
        /// Load the ReportItem and raise the ItemLoaded event
        /// </summary>
        public virtual void Load()
        {
            // The base load does no work and only signals success. Subclasses override this to
            // load their own content.
            this.RaiseReportItemLoaded(null);
        }

        /// <summary>
        /// Walks up through ParentGroup, skipping levels whose Type is None, and returns the first
        /// real group. For example, a chain None → None → Group returns the Group level. An empty
        /// chain returns null.
        /// </summary>
        internal BaseGroupInfo GetParanetGroup(BaseGroupInfo info)
        {
            if (info == null)
                return null;
            if (info.Type != GroupType.None)
                return info;
            return GetParanetGroup(info.ParentGroup);
        }


        internal GroupType GetParanetGroupType(BaseGroupInfo info)
        {
            // Yields GroupType.None when no real group exists anywhere above info.
            BaseGroupInfo parent = this.GetParanetGroup(info);

            return parent == null ? GroupType.None : parent.Type;
        }
        #endregion

        #region "Visibility"

        /// <summary>
        /// Returns the expression key of the Hidden value, or null when there is no visibility or
        /// no Hidden value. It also records whether the item is dynamically hidden or toggled.
        /// </summary>
        internal string UpdateVisibility(Visibility visibility)
        {
            string hidden = null;

            if (visibility != null)
            {
                if (visibility.Hidden != null)
                {
                    // Only a value starting with "=" is treated as an expression. A constant such
                    // as "true" hides the item without making IsHiddenDynamic true.
                    if (visibility.Hidden.StartsWith("="))
                        this.IsHiddenDynamic = true;

                    hidden = GetExpressionKey(visibility.Hidden);
                }
                if (visibility.ToggleItem != null)
                {
                    HasParentToggle = IsHiddenDynamic = true;
                    // Inside a subreport, the toggle name is prefixed with the subreport name. For
                    // example, subreport "Sub1" and toggle "Textbox3" give "Sub1_Textbox3",
                    // matching how names are made unique there.
                    ToggleItem = Model.IsSubReport ? Model.SubReportName + "_" + visibility.ToggleItem : visibility.ToggleItem;
                    // Must run after ToggleItem is set, because the check compares both Name and
                    // ToggleItem against the header and footer items.
                    this.ValidateToggleScope();
                    Model.UpdateOnDemandProcessLimitation(true);
                }
            }

            return hidden;
        }

        #endregion

        #region "ActionInfo"

        /// <summary>
        /// Converts the item's action into expression keys. More than one action is rejected, with
        /// the item kind reported as ModelType minus "Model" (TablixModel gives "Tablix"). Returns
        /// null when there is no action.
        /// </summary>
        internal ReportActionInfoExp GetActionInfo(ActionInfo actionInfo)
        {
            if (actionInfo != null && actionInfo.Actions != null)
            {
                if (actionInfo.Actions.Count > 1)
                    throw ReportUtil.UpdateException(Model?.CommonProperties, "RE0173", this.ModelType.ToString().Replace("Model", ""), this.Name);

                ReportActionInfoExp actionInfoExp = new ReportActionInfoExp();

                foreach (var action in actionInfo.Actions)
                {
                    actionInfoExp.BookmarkLink = GetExpressionKey(action.BookmarkLink);
                    actionInfoExp.Hyperlink = GetExpressionKey(action.Hyperlink);

                    if (action.Drillthrough != null)
                    {
                        actionInfoExp.ReportName = GetExpressionKey(action.Drillthrough.ReportName);

                        // When there is a drillthrough, the list is created even if it has no
                        // parameters, so GetActionInfoVal always sees a non-null list in that
                        // case.
                        actionInfoExp.Parameters = new List<ReportParameterExp>();
                        if (action.Drillthrough.Parameters != null)
                        {
                            foreach (var item in action.Drillthrough.Parameters)
                            {
                                ReportParameterExp p = new ReportParameterExp();
                                p.Name = GetExpressionKey(item.Name);
                                p.Omit = GetExpressionKey(item.Omit);
                                p.Value = GetExpressionKey(item.Value);
                                actionInfoExp.Parameters.Add(p);
                            }
                        }
                    }

                    // Reports true to the model only for bookmark links and drillthroughs; a plain
                    // hyperlink passes false.
                    Model.UpdateOnDemandProcessLimitation(action.BookmarkLink != null || action.Drillthrough != null);
                }

                return actionInfoExp;
            }

            return null;
        }

        /// <summary>
        /// Evaluates the action keys into values. Returns null when bookmark, hyperlink and report
        /// name all evaluate to empty, and in that case the parameters are never evaluated.
        /// </summary>
        internal ReportActionInfoExpVal GetActionInfoVal(ReportActionInfoExp actionInfoExp)
        {
            if (actionInfoExp != null)
            {
                ReportActionInfoExpVal actionInfoVal = new ReportActionInfoExpVal();
                actionInfoVal.BookmarkLink = GetEvalExpressionString(actionInfoExp.BookmarkLink);
                actionInfoVal.Hyperlink = GetEvalExpressionString(actionInfoExp.Hyperlink);
                actionInfoVal.ReportName = GetEvalExpressionString(actionInfoExp.ReportName);
                if (string.IsNullOrEmpty(actionInfoVal.BookmarkLink) && string.IsNullOrEmpty(actionInfoVal.Hyperlink) && string.IsNullOrEmpty(actionInfoVal.ReportName))
                    return null;

                if (actionInfoExp.Parameters != null)
                {
                    actionInfoVal.Parameters = new List<ReportParameterExpVal>();

                    foreach (var item in actionInfoExp.Parameters)
                    {
                        ReportParameterExpVal p = new ReportParameterExpVal();
                        p.Name = GetEvalExpressionString(item.Name);
                        p.Omit = GetEvalExpressionString(item.Omit);
                        // Parameter values go through the expression engine's parameter-specific
                        // string evaluation, while names and Omit flags use the ordinary
                        // evaluation.
                        p.Value = Model.ExpressionEngine.GetParamExpressionString(item.Value);
                        actionInfoVal.Parameters.Add(p);
                    }
                }

                return actionInfoVal;
            }
            return null;
        }

        #endregion

        #region "Custom Properties"

        /// <summary>
        /// Turns each custom property's name and value into expression keys. Returns null for a
        /// null or empty collection, never an empty one.
        /// </summary>
        public CustomPropertiesExp GetCustomPropertiesExp(CustomProperties customProperties)
        {
            if (customProperties != null && customProperties.Count > 0)
            {
                CustomPropertiesExp propertiesExp = new CustomPropertiesExp();
                foreach (CustomProperty property in customProperties)
                {
                    propertiesExp.Add(new CustomPropertyExp()
                    {
                        Name = GetExpressionKey(property.Name),
                        Value = GetExpressionKey(property.Value)
                    });
                }
                return propertiesExp;
            }
            return null;
        }

        /// <summary>
        /// Evaluates the keyed properties in the same order. Null or empty input gives null.
        /// </summary>
        public CustomPropertiesExpVal GetCustomPropertiesEval(CustomPropertiesExp propertiesExp)
        {
            if (propertiesExp != null && propertiesExp.Count > 0)
            {
                CustomPropertiesExpVal propertiesVal = new CustomPropertiesExpVal();
                foreach (CustomPropertyExp property in propertiesExp)
                {
                    propertiesVal.Add(new CustomPropertyExpVal()
                    {
                        Name = GetEvalExpressionString(property.Name),
                        Value = GetEvalExpressionString(property.Value)
                    });
                }
                return propertiesVal;
            }
            return null;
        }

        /// <summary>
        /// Returns true whenever the collection is non-empty, even if nothing matched;
        /// customPropertyValue is then null.
        /// </summary>
        public bool GetCustomPropertyObject(string propertyName, CustomPropertiesExpVal customProperties, out CustomPropertyExpVal customPropertyValue)
        {
            if (customProperties != null && customProperties.Count > 0)
            {
                // Stored names are upper-cased before comparison but propertyName is not, so
                // callers must pass it in upper case. A stored "Orientation" matches "ORIENTATION"
                // only.
                customPropertyValue = customProperties.Where(property => property.Name.ToUpper() == propertyName).FirstOrDefault();
                return true;
            }
            customPropertyValue = null;
            return false;
        }

        #endregion

        #region "Document Map"

        /// <summary>
        /// Builds this item's document-map node and attaches it either under the nearest ancestor
        /// that has a node or at report level.
        /// </summary>
        public virtual void UpdateDocumentMapModel()
        {
            if (Model.DocumentMapNode == null)
                Model.DocumentMapNode = new DocumentMapNode();

            DocumentMapInfo node = new DocumentMapInfo();
            node.Lable = DocumentMapLabel;
            node.ModelType = ModelType;
            node.ReportItem = this;
            // Tablix children are repeated per row, so each call generates a new unique name and
            // writes it to both ItemName and the node. Otherwise the node uses Name.
            if (IsTablixChild)
                ItemName = node.ItemName = ReportUtil.GetUniqueItemName("DataVisualEval_Group" + Name);
            else
                node.ItemName = Name;
            this.DocumentMapInfo = node;

            // Nodes nest under the closest ancestor holding a DocumentMapInfo. Only items without
            // such an ancestor reach the report-level root, and tablix children never do.
            DocumentMapInfo containerInfo = IsContainerHasDocumentMap(this);
            if (containerInfo != null)
            {
                if (containerInfo.Node == null)
                    containerInfo.Node = new DocumentMapNode();

                // A node is added only if it has a label and no node with the same ItemName is
                // already present, so repeated calls do not duplicate entries.
                if (!containerInfo.Node.NodeInfo.Any(docNode => docNode.ItemName == node.ItemName) && !string.IsNullOrEmpty(node.Lable))
                    containerInfo.Node.NodeInfo.Add(node);
            }
            else if (!Model.DocumentMapNode.NodeInfo.Any(docNode => docNode.ItemName == node.ItemName) && !string.IsNullOrEmpty(node.Lable) && !IsTablixChild)
            {
                Model.DocumentMapNode.NodeInfo.Add(node);
            }
        }

        /// <summary>
        /// Recursive upward search that stops at the first container with DocumentMapInfo. It
        /// assumes each container is a ReportItemModeler for the cast.
        /// </summary>
        private DocumentMapInfo IsContainerHasDocumentMap(ReportItemModeler itemModel)
        {
            DocumentMapInfo containerInfo = null;
            if (itemModel.ContainerModel != null)
            {
                if (itemModel.ContainerModel.DocumentMapInfo != null)
                    containerInfo = itemModel.ContainerModel.DocumentMapInfo;
                else
                    containerInfo = IsContainerHasDocumentMap(itemModel.ContainerModel as ReportItemModeler);
            }
            return containerInfo;
        }

        public virtual void UpdateBookmarkModel()
        {
            // First registration wins: a bookmark already in the dictionary keeps its original
            // entry. Page and position are filled in later by UpdateReportNavigationInfo.
            if (!string.IsNullOrEmpty(Bookmark) && Model.BookmarkInfos != null && !Model.BookmarkInfos.ContainsKey(Bookmark))
            {
                Model.BookmarkInfos.Add(Bookmark, new BookmarkInfo()
                {
                    ItemName = Name,
                    Bookmark = Bookmark,
                    IsTablixChild = IsTablixChild
                });
            }
        }

        #endregion

        #region "Border Update"

        /// <summary>
        /// Always returns a BorderExp, empty when there is no style. Side borders inherit any unset
        /// color, style and width from the default border.
        /// </summary>
        internal BorderExp GetBorderExp(Style style)
        {
            BorderExp border = new BorderExp();

            BorderExpProperties defaultBorder = null;
            if (style != null)
            {
                if (style.Border != null)
                {
                    border.Default = new BorderExpProperties();
                    border.Default.BorderBrush = GetExpressionKey(style.Border.Color);
                    border.Default.BorderStyle = GetExpressionKey(style.Border.Style);
                    border.Default.ThicknessSize = style.Border.Width;
                    // A default border with no width gets the literal thickness "1" instead of an
                    // expression key.
                    border.Default.Thickness = style.Border.Width != null ? GetExpressionKey(style.Border.Width.size) : "1";
                    // The sides receive a clone, so values set on one side cannot change the
                    // default or another side.
                    defaultBorder = border.Default.Clone() as BorderExpProperties;
                }
                if (style.BottomBorder != null)
                {
                    border.BottomBorder = new BorderExpProperties();
                    // The new instance created just above is replaced immediately by the object
                    // BorderExpr returns. The same holds for the top, left and right sides.
                    border.BottomBorder = this.BorderExpr(style.BottomBorder, defaultBorder);
                }
                if (style.TopBorder != null)
                {
                    border.TopBorder = new BorderExpProperties();
                    border.TopBorder = this.BorderExpr(style.TopBorder, defaultBorder);
                }
                if (style.LeftBorder != null)
                {
                    border.LeftBorder = new BorderExpProperties();
                    border.LeftBorder = this.BorderExpr(style.LeftBorder, defaultBorder);
                }
                if (style.RightBorder != null)
                {
                    border.RightBorder = new BorderExpProperties();
                    border.RightBorder = this.BorderExpr(style.RightBorder, defaultBorder);
                }
            }

            return border;
        }

        /// <summary>
        /// Only properties that were set are evaluated. Thickness comes from the size's PixelValue
        /// unless the size is an expression; in that case the key is evaluated and parsed back
        /// through Size.
        /// </summary>
        private BorderExpvalProperties EvaluateBorder(BorderExpProperties borderExp)
        {
            BorderExpvalProperties border = new BorderExpvalProperties();
            if (borderExp.BorderBrush != null)
                border.BorderBrush = GetEvalExpressionString(borderExp.BorderBrush);
            if (borderExp.BorderStyle != null)
                border.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(borderExp.BorderStyle));
            if (borderExp.ThicknessSize != null)
            {
                border.Thickness = borderExp.ThicknessSize.PixelValue;
                // This relies on Thickness holding the key for the same width as ThicknessSize;
                // GetBorderExp and BorderExpr set both together.
                if (borderExp.ThicknessSize.IsExpression)
                    border.Thickness = new Size(GetEvalExpressionString(borderExp.Thickness)).FloatValue;
            }
            return border;
        }

        /// <summary>
        /// Null in gives null out. Each side present in the keyed border is evaluated
        /// independently.
        /// </summary>
        internal BorderExpval GetBorderEval(BorderExp borderExp)
        {
            if (borderExp == null)
                return null;

            BorderExpval borderExpVal = new BorderExpval();
            if (borderExp.Default != null)
            {
                borderExpVal.Default = new BorderExpvalProperties();
                borderExpVal.Default = this.EvaluateBorder(borderExp.Default);

            }
            if (borderExp.TopBorder != null)
            {
                borderExpVal.TopBorder = new BorderExpvalProperties();
                borderExpVal.TopBorder = this.EvaluateBorder(borderExp.TopBorder);
            }
            if (borderExp.RightBorder != null)
            {
                borderExpVal.RightBorder = new BorderExpvalProperties();
                borderExpVal.RightBorder = this.EvaluateBorder(borderExp.RightBorder);
            }
            if (borderExp.BottomBorder != null)
            {
                borderExpVal.BottomBorder = new BorderExpvalProperties();
                borderExpVal.BottomBorder = this.EvaluateBorder(borderExp.BottomBorder);
            }
            if (borderExp.LeftBorder != null)
            {
                borderExpVal.LeftBorder = new BorderExpvalProperties();
                borderExpVal.LeftBorder = this.EvaluateBorder(borderExp.LeftBorder);
            }

            return borderExpVal;
        }

        /// <summary>
        /// Starts from the default border's values and overrides each one the side sets. For
        /// example, default black/solid/2pt plus a bottom with only Style "Dashed" gives black,
        /// dashed, 2pt.
        /// </summary>
        private BorderExpProperties BorderExpr(SideBorder border, BorderExpProperties defaultBorder)
        {
            BorderExpProperties borderExp = new BorderExpProperties();

            if (defaultBorder != null)
            {
                borderExp.BorderBrush = defaultBorder.BorderBrush;
                borderExp.BorderStyle = defaultBorder.BorderStyle;
                borderExp.Thickness = defaultBorder.Thickness;
                borderExp.ThicknessSize = defaultBorder.ThicknessSize;
            }
            if (!string.IsNullOrEmpty(border.Color))
                borderExp.BorderBrush = GetExpressionKey(border.Color);

            if (!string.IsNullOrEmpty(border.Style))
                borderExp.BorderStyle = GetExpressionKey(border.Style);

            if (border.Width != null)
            {
                borderExp.ThicknessSize = border.Width;
                // Unlike the default border, the side's width key is built from size.ToString(),
                // which is converted again by the object overload of GetExpressionKey.
                borderExp.Thickness = GetExpressionKey(border.Width.size.ToString());
            }

            return borderExp;
        }

        #endregion

        /// <summary>
        /// Merges every collected error into one ErrorInformation under the message for the given
        /// code and raises the report exception event. Nothing happens when no errors were
        /// collected.
        /// </summary>
        internal void SetErrorInformation(string code)
        {
            if (ExceptionDetails != null && ExceptionDetails.Count > 0)
            {
                string message = ReportUtil.UpdateException(Model?.CommonProperties, code, null, this.Name).Message;

                ErrorInformation report = new ErrorInformation()
                {
                    Message = message,
                    Detail = ""
                };

                for (int i = 0; i < ExceptionDetails.Count; i++)
                {
                    ErrorInformation error = ExceptionDetails[i];

                    // A single error is written without a header. With several, each gets a header
                    // and the second onward is preceded by a blank line. For example, two errors
                    // give "Error #0" then "Error #1" sections.
                    if (i != 0 || ExceptionDetails.Count > 1)
                    {
                        if (i != 0)
                            report.Detail += Environment.NewLine + Environment.NewLine;

                        report.Detail += "----------------------------- Error #" + i + " -----------------------------" + Environment.NewLine + Environment.NewLine;
                    }

                    report.Detail += error.Message;

                    if (!string.IsNullOrEmpty(error.Detail))
                        report.Detail += Environment.NewLine + error.Detail;
                }
                // ErrorInformation is replaced only after the event returns, so HasError turns
                // true at the end of this call.
                report.Handled = Model.RaiseReportExceptionEvent(report.Code, report.Message, null, report.Detail, ReportUtil.MethodName, ReportUtil.ClassName);
                ErrorInformation = report;
            }
        }

        #region "Size Update"

        /// <summary>
        /// Returning true means sizing for this item is finished. Hidden items collapse to zero and
        /// errored items keep their declared size. False is returned for a visible, error-free
        /// item, leaving further sizing to later calls.
        /// </summary>
        public virtual bool UpdateSize()
        {
            if (!IsItemHidden())
            {
                ActualHeight = Height;
                ActualWidth = Width;

                if (this.HasError())
                {
                    return true;
                }

                return false; //Lazy load
            }
            ActualHeight = 0;
            ActualWidth = 0;

            return true;
        }

        public void ValidateToggleScope()
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ReportItemModeler", "ValidateToggleScope");
            // Throws if this item's name or its toggle target appears among the page header or
            // footer items.
            if (Model.HeaderReportItems != null && Model.HeaderReportItems.Where(item => String.Equals(Name, item.Name) || String.Equals(ToggleItem, item.Name)).Count() > 0 ||
                Model.FooterReportItems != null && Model.FooterReportItems.Where(item => String.Equals(Name, item.Name) || String.Equals(ToggleItem, item.Name)).Count() > 0)
                throw ReportUtil.UpdateException(Model?.CommonProperties, "RE0167", "grouping", "Name", null, ToggleItem);
        }

        /// <summary>
        /// Writes into the caller's breakInfo the extent of this item in one direction, width or
        /// height, reusing the cached result when its direction matches isWidthCall.
        /// </summary>
        public virtual bool UpdatePageBreak(PageBreakInfo breakInfo, bool isWidthCall, double start, ReportItemViewMode layoutMode)
        {
            if (BreakInfo != null && BreakInfo.IsWidthInfo == isWidthCall)
            {
                breakInfo.HasBreak = BreakInfo.HasBreak;
                breakInfo.Value = BreakInfo.Value;
                return true;
            }
            // Reset first, so a hidden item reports zero with no break and returns true without
            // caching anything.
            breakInfo.Value = 0;
            breakInfo.HasBreak = false;

            if (!Hidden && !GetContainerHidden())
            {
                if (isWidthCall)
                    breakInfo.Value = ActualWidth;
                else
                    breakInfo.Value = ActualHeight;
                // An errored item reports its declared size instead of its actual size and is not
                // cached.
                if (HasError())
                {
                    if (isWidthCall)
                        breakInfo.Value = Width;
                    else
                        breakInfo.Value = Height;
                    return true;
                }
            }
            else
            {
                return true;
            }
            // The caller's object itself is cached, not a copy, so later changes the caller makes
            // to it appear in BreakInfo.
            BreakInfo = breakInfo;
            BreakInfo.IsWidthInfo = isWidthCall;
            // Containers and tablixes return false after caching, signalling that their own break
            // handling must continue. Other items are done.
            if (this is ContainerItemModel || this is TablixModel)
                return false;

            return true;
        }

        public virtual ReportItemEvaluationItems GetReportItemEvaluationItems()
        {
            // When page splitting is disabled, images and lines placed directly in a tablix keep
            // no snapshot; the caller receives null.
            if (Model.DisablePageSplitting && IsTablixChild && !IsTablixInnerChild && (this is ImageModel || this is LineModel))
                return null;

            ReportItemEvaluationItems item = new ReportItemEvaluationItems();

            // Filling the snapshot also clears this item's own state, so after this call the model
            // no longer holds its layout results.
            GetEvalItems(item);

            return item;
        }

        public virtual void GetEvalItems(ReportItemEvaluationItems item)
        {
            // Copies this item's evaluated state into item and then clears it here, so the model
            // can be reused for another instance, such as another tablix row, and restored later
            // by SetEvalItems.
            if (item == null)
                return;
            item.Hidden = Hidden;
            item.Width = Width;
            item.Height = Height;
            item.ItemName = ItemName;
            item.ActualHeight = ActualHeight;
            item.ActualWidth = ActualWidth;
            item.Top = Top;
            item.Left = Left;
            item.IsToggle = IsToggle;
            item.Bookmark = Bookmark;
            item.DocumentMapInfo = DocumentMapInfo;
            item.ErrorInformation = ErrorInformation;
            item.ExceptionDetails = ExceptionDetails;
            item.IsEvaluateCompleted = IsEvaluateCompleted;
            item.IsUpdateSizeCompleted = IsUpdateSizeCompleted;

            // A hidden item drops its break info and factory before the copy, so its snapshot
            // holds null for both.
            if (this.Hidden)
            {
                this.BreakInfo = null;
                this.PageModelFactory = null;
            }
            item.PageModelFactory = PageModelFactory;
            item.FlowLayoutInfo = FlowLayoutInfo;
            item.PageInfo = PageInfo;
            item.PrintPageInfo = PrintPageInfo;
            item.BreakInfo = BreakInfo;

            // Clearing must come after the copy above, or the snapshot would capture nulls.
            ExceptionDetails = null;
            ErrorInformation = null;
            FlowLayoutInfo = null;
            PageInfo = null;
            PrintPageInfo = null;
            BreakInfo = null;
            PageModelFactory = null;
            Bookmark = null;
            ItemName = null;

            // For a hidden item, the Hidden flag is reset and page numbers and children are not
            // captured. SetEvalItems skips the same parts when it restores a hidden snapshot.
            if (Hidden)
            {
                Hidden = false;
                return;
            }
            item.LayoutPageTopNumber = LayoutPageTopNumber;
            item.LayoutPageLeftNumber = LayoutPageLeftNumber;
            item.PrintPageColumnCount = PrintPageColumnCount;


            // Any nested snapshots from an earlier capture are discarded before the current direct
            // children are added.
            item.EvalItems.Clear(); //Clear the existing evaluated Items.

            if (ReportItemModelers != null)
            {
                // Only direct children, keyed by Name, are captured. Each child recurses through
                // its own GetReportItemEvaluationItems and may contribute null.
                foreach (IReportItemModeler itemmodel in ReportItemModelers.Where(itemmodel => itemmodel.ContainerModel == this))
                {
                    item.EvalItems.Add(itemmodel.Name, itemmodel.GetReportItemEvaluationItems());
                }
            }
            EvaluationItems = null;
        }

        /// <summary>
        /// Reverse of GetEvalItems: restores the captured fields and, for a visible item, the page
        /// numbers and every direct child that has an entry, then remembers the snapshot.
        /// </summary>
        public virtual void SetEvalItems(ReportItemEvaluationItems item)
        {
            if (item == null)
                return;
            Hidden = item.Hidden;
            Width = item.Width;
            Height = item.Height;
            ItemName = item.ItemName;
            ActualHeight = item.ActualHeight;
            ActualWidth = item.ActualWidth;
            PageModelFactory = item.PageModelFactory;
            Top = item.Top;
            Left = item.Left;
            FlowLayoutInfo = item.FlowLayoutInfo;
            PageInfo = item.PageInfo;
            PrintPageInfo = item.PrintPageInfo;
            BreakInfo = item.BreakInfo;
            IsToggle = item.IsToggle;
            Bookmark = item.Bookmark;
            DocumentMapInfo = item.DocumentMapInfo;
            ErrorInformation = item.ErrorInformation;
            ExceptionDetails = item.ExceptionDetails;

            if (Hidden)
                return;

            LayoutPageTopNumber = item.LayoutPageTopNumber;
            LayoutPageLeftNumber = item.LayoutPageLeftNumber;
            PrintPageColumnCount = item.PrintPageColumnCount;

            if (ReportItemModelers != null)
            {
                foreach (IReportItemModeler itemmodel in ReportItemModelers.Where(itemmodel => itemmodel.ContainerModel == this))
                {
                    // A child with no entry under its Name keeps whatever state it currently has.
                    if (item.EvalItems.ContainsKey(itemmodel.Name))
                        itemmodel.SetEvalItems(item.EvalItems[itemmodel.Name]);
                }
            }
            EvaluationItems = item;
        }

        /// <summary>
        /// Walks a group tree and applies scope-level filtering and sorting. For real groups it
        /// computes each group value's field values and filters and sorts the values. For detail
        /// groups it filters and sorts the rows of the first value. Levels of type None are passed
        /// through to their children.
        /// </summary>
        public void UpdateScopeSortFilter(BaseGroupInfo info, GroupingHelper helper, BaseGroupInfo itemGroupInfo, GroupValueInfo parentValueInfo)
        {
            // info must be non-null here, because a null helper is replaced by info's own helper.
            if (helper == null)
                helper = info.GroupHelper;

            if (helper != null)
            {
                bool isItemGroup = false;
                // A column group whose helper is the item's own group helper is treated as the
                // item group: its field values are not recomputed, but it is still filtered and
                // sorted.
                if (!info.IsRow && itemGroupInfo != null && ReferenceEquals(helper, itemGroupInfo.GroupHelper))
                    isItemGroup = true;

                if (info.Type == GroupType.Group || isItemGroup)
                {
                    // An item group with no values yet gets one placeholder value with Index -1,
                    // so the loop below still runs once.
                    if (helper.Values == null && itemGroupInfo != null && ReferenceEquals(helper, itemGroupInfo.GroupHelper))
                    {
                        helper.Values = new List<GroupValueInfo>();
                        helper.Values.Add(new GroupValueInfo() { Index = -1 });
                    }
                    else if (helper.Values == null)
                        return;

                    foreach (GroupValueInfo valueInfo in helper.Values)
                    {
                        // The expression engine's data is pointed at this value's rows, so
                        // scope-field expressions evaluate against this group instance.
                        Model.ExpressionEngine.Data = valueInfo.DataSources;
                        if (!isItemGroup)
                        {
                            List<ReportFieldValue> fieldValues = new List<ReportFieldValue>();
                            if (valueInfo.SummaryFieldValues != null)
                            {
                                foreach (ReportingEngineFieldValue summaryValue in valueInfo.SummaryFieldValues)
                                {
                                    // Stored summaries are collapsed into their final results and
                                    // also pushed as engine field values, so scope-field
                                    // expressions can refer to them.
                                    object result = summaryValue.Summary.GetResult();
                                    ReportFieldValue fieldValue = new ReportFieldValue();
                                    fieldValue.Field = summaryValue.Field;
                                    fieldValue.Value = result;
                                    fieldValues.Add(fieldValue);
                                    Model.ExpressionEngine.AddFieldValue(summaryValue.Field.Name, result);
                                }
                            }

                            List<ReportingEngineFieldValue> scopeFieldValues = new List<ReportingEngineFieldValue>();
                            // Each scope field gets a fresh summary instance and combines only the
                            // single value evaluated for this group.
                            foreach (DataField field in info.ScopeFields)
                            {
                                scopeFieldValues.Add(new ReportingEngineFieldValue() { Field = field, Summary = field.GetSummaryInstance() });
                            }

                            foreach (ReportingEngineFieldValue scopeValue in scopeFieldValues)
                            {
                                object value = Model.GetEvalExpression(scopeValue.Field.Expression);
                                ReportFieldValue fieldValue = new ReportFieldValue();
                                fieldValue.Field = scopeValue.Field;
                                fieldValue.Value = value;
                                fieldValues.Add(fieldValue);
                                scopeValue.Summary.Combine(value);
                                Model.ExpressionEngine.AddFieldValue(scopeValue.Field.Name, value);
                            }
                            // Field values pushed during this computation are cleared before the
                            // aggregation values are pushed below.
                            Model.ExpressionEngine.ResetFieldValue();
                            // The summaries are consumed here and their results are kept in
                            // FieldValues.
                            valueInfo.SummaryFieldValues = null;
                            valueInfo.FieldValues = fieldValues;
                        }

                        // The aggregation values are added before and removed after the child
                        // recursion, so nested groups can see this group's values and sibling
                        // values do not leak into each other.
                        if (valueInfo.FieldValues != null && valueInfo.FieldValues.Count > 0)
                            Model.ExpressionEngine.AddAggregationFieldValue(valueInfo.FieldValues);

                        if (info != null && info.BasicGroups.Count > 0)
                        {
                            foreach (BaseGroupInfo childGroup in info.BasicGroups)
                            {
                                // Child real groups use the helper found on this value. Children
                                // of type None receive the value itself as parentValueInfo and
                                // resolve their helpers from it.
                                if (childGroup.Type != GroupType.None)
                                    UpdateScopeSortFilter(childGroup, valueInfo.GetGroupHelper(childGroup), null, null);
                                else
                                    UpdateScopeSortFilter(childGroup, null, null, valueInfo);
                            }
                        }

                        if (valueInfo.FieldValues != null && valueInfo.FieldValues.Count > 0)
                            Model.ExpressionEngine.RemoveAggregateFiledValume(valueInfo.FieldValues);
                    }

                    // Filtering runs after all values are processed, because the filters can
                    // depend on the FieldValues computed above.
                    if (info.Filters != null && info.Filters.Count > 0)
                    {
                        List<GroupValueInfo> filteredValues = new List<GroupValueInfo>();
                        foreach (object filteredValue in Model.ProcessedData.FilterItemSoruce(helper.Values, info.Filters))
                        {
                            filteredValues.Add(filteredValue as GroupValueInfo);
                        }
                        helper.Values = filteredValues;
                    }

                    List<SortExpression> sortExpressions = null;
                    // An active user sort replaces the group's defined sort; its expressions are
                    // looked up by UserSortName.
                    if (info.UserSortName != null)
                        sortExpressions = info.UserSortExpressions[info.UserSortName];
                    else
                        sortExpressions = info.SortExpressions;

                    if (sortExpressions != null && sortExpressions.Count > 0)
                    {
                        List<GroupValueInfo> sortedValues = new List<GroupValueInfo>();
                        foreach (object sortedValue in Model.ProcessedData.SortItemSource(helper.Values, sortExpressions))
                        {
                            sortedValues.Add(sortedValue as GroupValueInfo);
                        }
                        // The old list is cleared before the sorted copy replaces it, releasing
                        // the references it held.
                        if (helper.Values != null)
                        {
                            helper.Values.Clear();
                            helper.Values = null;
                        }
                        helper.Values = sortedValues;
                    }
                }
                else if (info.Type == GroupType.Detail)
                {
                    if (helper.Values == null)
                        return;

                    // Detail groups keep all rows in one value, so only the first value's
                    // DataSources are filtered and sorted.
                    GroupValueInfo detailValue = helper.Values.First();

                    if (info.Filters != null && info.Filters.Count > 0)
                    {
                        List<object> filteredData = new List<object>();
                        foreach (object record in Model.ProcessedData.FilterItemSoruce(detailValue.DataSources, info.Filters))
                        {
                            filteredData.Add(record);
                        }
                        if (detailValue.DataSources != null)
                        {
                            detailValue.DataSources.Clear();
                            detailValue.DataSources = null;
                        }
                        detailValue.DataSources = filteredData;
                    }

                    List<SortExpression> sortExpressions = null;
                    if (info.UserSortName != null)
                        sortExpressions = info.UserSortExpressions[info.UserSortName];
                    else
                        sortExpressions = info.SortExpressions;

                    if (sortExpressions != null && sortExpressions.Count > 0)
                    {
                        List<object> sortedData = new List<object>();
                        foreach (object record in Model.ProcessedData.SortItemSource(detailValue.DataSources, sortExpressions))
                        {
                            sortedData.Add(record);
                        }
                        if (detailValue.DataSources != null)
                        {
                            detailValue.DataSources.Clear();
                            detailValue.DataSources = null;
                        }
                        detailValue.DataSources = sortedData;
                    }
                }
                else if (info != null && info.BasicGroups.Count > 0)
                {
                    // A None level that has a helper passes it on. Children that are real groups
                    // switch to parentValueInfo's helper when one is given.
                    foreach (BaseGroupInfo childGroup in info.BasicGroups)
                    {
                        GroupingHelper childHelper = helper;
                        if (parentValueInfo != null && childGroup.Type != GroupType.None)
                            childHelper = parentValueInfo.GetGroupHelper(childGroup);

                        if (childGroup.Type != GroupType.None)
                            UpdateScopeSortFilter(childGroup, childHelper, itemGroupInfo, parentValueInfo);
                        else
                            UpdateScopeSortFilter(childGroup, null, null, parentValueInfo);
                    }
                }
            }
            else if (parentValueInfo != null && info.Type == GroupType.None)
            {
                // A None level without a helper can continue only when a parent value supplies the
                // helpers for its children.
                foreach (BaseGroupInfo childGroup in info.BasicGroups)
                {
                    GroupingHelper childHelper = helper;
                    if (parentValueInfo != null && childGroup.Type != GroupType.None)
                        childHelper = parentValueInfo.GetGroupHelper(childGroup);

                    if (childGroup.Type != GroupType.None)
                        UpdateScopeSortFilter(childGroup, childHelper, itemGroupInfo, parentValueInfo);
                    else
                        UpdateScopeSortFilter(childGroup, null, null, parentValueInfo);
                }
            }
        }

        public virtual bool UpdateSizeAsync(int startIndex, int endIndex)
        {
            // The base class has nothing to size incrementally, so any index range counts as
            // finished.
            return true;
        }

        /// <summary>
        /// Returns this item's offset and size on one page of the chosen view mode. The offset is
        /// applied only where the item starts, and all four values are rounded as the model
        /// specifies.
        /// </summary>
        public virtual ReportItemLocationInfo GetMargin(int page, ReportItemViewMode viewMode)
        {
            ReportItemLocationInfo margin = new ReportItemLocationInfo(0);
            LayoutReportItemModel locationInfo = null;

            if (viewMode == ReportItemViewMode.Print)
                locationInfo = PrintPageInfo;
            else if (viewMode == ReportItemViewMode.Normal)
                locationInfo = PageInfo;
            else if (viewMode == ReportItemViewMode.Flow)
                locationInfo = FlowLayoutInfo;
         

            // Tablix children that are not inner children get no offset; their position comes from
            // their cell.
            if (!this.IsTablixChild || (this.IsTablixChild && this.IsTablixInnerChild))
            {
                if (viewMode == ReportItemViewMode.Print)
                {
                    //Added for avoid the rectangle rendering in all pages in print layout
                    if ((ModelType == ModelType.None || ModelType == RDL.Internal.ModelType.RectangleModel || ModelType == ModelType.SubReportModel
                        || ModelType == ModelType.TextBoxModel || ModelType == ModelType.ImageModel || ModelType == ModelType.TablixModel) && PrintPageColumnCount != 0)
                    {
                        // Items spanning several print columns get their left offset only on pages
                        // where page % count is 0, and their top offset only on the first row of
                        // pages. With a count of 3, page 0 gets both offsets, page 1 only the top,
                        // and page 3 only the left.
                        margin.Left = page % PrintPageColumnCount == 0 ? locationInfo.ActualLeft : 0;
                        margin.Top = page < PrintPageColumnCount ? locationInfo.ActualTop : 0;
                    }
                    else
                    {
                        margin.Left = locationInfo.ActualLeft;
                        margin.Top = locationInfo.ActualTop;
                    }
                }
                else if (viewMode == ReportItemViewMode.Normal)
                {
                    margin.Left = locationInfo.ActualLeft;
                    // In Normal mode the left offset applies on every page, but the top offset
                    // only on the first page.
                    margin.Top = page == 0 ? locationInfo.ActualTop : 0;
                }
                else if (viewMode == ReportItemViewMode.Flow)
                {
                    if (this.FlowLayoutInfo != null)
                    {
                        margin.Left = locationInfo.ActualLeft;
                        margin.Top = page == 0 ? locationInfo.ActualTop : 0;
                    }
                }
            }
            // Per-page sizes from a subclass override take precedence over the layout totals. The
            // base GetPageInfo returns null, so plain items fall back to their layout info or
            // declared size.
            List<ReportPageInfo> pageData = GetPageInfo(viewMode);
            if (pageData != null)
            {
                if (pageData[page] != null)
                {
                    margin.Height = pageData[page].Height;
                    margin.Width = pageData[page].Width;
                }
            }
            else if (locationInfo != null)
            {
                if (viewMode == ReportItemViewMode.Flow)
                {
                    margin.Height = locationInfo.ActualHeight;
                    margin.Width = locationInfo.ActualWidth;
                }
                else if (viewMode == ReportItemViewMode.Normal)
                {
                    margin.Height = locationInfo.ActualHeight;
                    margin.Width = locationInfo.ActualWidth;
                }
                else if (viewMode == ReportItemViewMode.Print)
                {
                    margin.Height = locationInfo.ActualHeight; // Page Height.
                    margin.Width = locationInfo.ActualWidth; // Page Width
                }
            }
            else
            {
                // With no layout info for the mode, the declared size is used.
                margin.Height = Height;
                margin.Width = Width;
            }

            margin.Left = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, margin.Left, 0);
            margin.Top = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, margin.Top, 0);
            margin.Height = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, margin.Height, 0);
            margin.Width = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, margin.Width, 0);

            return margin;
        }

        /// <summary>
        /// Finds the top border thickness of a rectangle container, rounded up. A None top border
        /// forces 0; a thicker top border overrides the default. For example, default 1.2 gives 2,
        /// and a top border of 3.5 then gives 4.
        /// </summary>
        private double GetBorderThickness()
        {
            double border = 0d;
            if (ContainerModel != null && ContainerModel is RectangleModel)
            {
                RectangleItemExpVal rectItemExpPro = (ContainerModel as RectangleModel).RectItemExpPro;
                if (rectItemExpPro != null && rectItemExpPro.Border != null)
                {
                    if (rectItemExpPro.Border.Default != null && rectItemExpPro.Border.Default.BorderStyle != BorderStyles.None)
                        border = Math.Ceiling(rectItemExpPro.Border.Default.Thickness);
                    if (rectItemExpPro.Border.TopBorder != null)
                    {
                        if (rectItemExpPro.Border.TopBorder.BorderStyle == BorderStyles.None)
                            border = 0;
                        else if (border < rectItemExpPro.Border.TopBorder.Thickness)
                            border = Math.Ceiling( rectItemExpPro.Border.TopBorder.Thickness);
                    }
                }
            }
            return border;
        }

        /// <summary>
        /// Returns the vertical space taken by the item's top and bottom borders on a page, rounded
        /// up. For tablixes, the first- and last-row cells on that page are included. Errors are
        /// logged and the amount found so far is returned.
        /// </summary>
        public double GetBorderGapSize(int page)
        {
            // This local Height shadows the property and holds the bottom thickness; top holds the
            // top thickness.
            double Height = 0d;
            double top = 0d;

            try
            {
                if (this is ContainerItemModel)
                {
                    RectangleItemExpVal rectItemExpPro = null;

                    if (this is RectangleModel)
                        rectItemExpPro = (this as RectangleModel).RectItemExpPro;
                    else if (this is SubReportModel)
                        rectItemExpPro = (this as SubReportModel).SubReportItemExpVal;

                    if (rectItemExpPro != null && rectItemExpPro.Border != null)
                    {
                        if (rectItemExpPro.Border.Default != null && rectItemExpPro.Border.Default.BorderStyle != BorderStyles.None)
                            top = Height = rectItemExpPro.Border.Default.Thickness;
                        if (rectItemExpPro.Border.BottomBorder != null && rectItemExpPro.Border.BottomBorder.BorderStyle != BorderStyles.None)
                        {
                            if (Height < rectItemExpPro.Border.BottomBorder.Thickness)
                                Height = rectItemExpPro.Border.BottomBorder.Thickness;
                        }
                        if (rectItemExpPro.Border.TopBorder != null && rectItemExpPro.Border.TopBorder.BorderStyle != BorderStyles.None)
                        {
                            if (top < rectItemExpPro.Border.TopBorder.Thickness)
                                top = rectItemExpPro.Border.TopBorder.Thickness;
                        }
                    }
                }
                else if (this is TablixModel)
                {
                    TablixModel tablixModel = this as TablixModel;
                    if (tablixModel.BorderExpVal != null)
                    {
                        BorderExpval border = tablixModel.BorderExpVal;
                        if (border.Default != null && border.Default.BorderStyle != BorderStyles.None)
                            top = Height = border.Default.Thickness;
                        if (border.BottomBorder != null && border.BottomBorder.BorderStyle != BorderStyles.None)
                        {
                            if (Height < border.BottomBorder.Thickness)
                                Height = border.BottomBorder.Thickness;
                        }
                        if (border.TopBorder != null && border.TopBorder.BorderStyle != BorderStyles.None)
                        {
                            if (top < border.TopBorder.Thickness)
                                top = border.TopBorder.Thickness;
                        }
                    }

                    int pageIndex = tablixModel.GetPage(page, ReportItemViewMode.Normal);
                    // A tablix in error is drawn without cells, so only its own border counts.
                    if (tablixModel.HasError(tablixModel.ErrorInformation))
                    {
                        return Math.Ceiling(Height + top);
                    }
                    if (tablixModel.PageSizes != null && pageIndex >= 0)
                    {
                        TablixPageInfo tablixpageInfo = tablixModel.PageSizes[pageIndex];if (tablixpageInfo != null && tablixpageInfo.ColumnIndices != null)
                        {
                            // For each column on the page, the first row's cell can widen the top
                            // gap and the last row's cell can widen the bottom gap.
                            for(int i = 0; i < tablixpageInfo.ColumnIndices.Count(); i++) { 
                            int rowIndex = tablixpageInfo.RowIndices.First().Index;
                                int columnIndex = tablixpageInfo.ColumnIndices[i].Index;
                                // A column beyond the row's cells gives null. With virtual
                                // evaluation and a non-default page creation, a clone of the cell
                                // is used so the shared cell is not changed.
                                var cell = columnIndex < tablixModel.Data[rowIndex].CellInfo.Count ? (Model.EnableVirtualEvaluation && Model.PerformanceSetting != null && Model.PerformanceSetting.PageCreation != PageCreation.Default && tablixModel.Data[rowIndex].CellInfo[columnIndex] != null) ? tablixModel.Data[rowIndex].CellInfo[columnIndex].CloneOnDemand("GetBorderGapSizeFirstIndex") as TablixCellInfo : tablixModel.Data[rowIndex].CellInfo[columnIndex] : null;
                                if (cell != null && Model.EnableVirtualEvaluation)
                                {
                                    // Under virtual evaluation, the cell's evaluated state is
                                    // loaded, its border evaluated, and the state written back
                                    // afterwards with UpdateEvalItems.
                                    cell.SetEvalItems(tablixModel, rowIndex, columnIndex);
                                    cell.EvaluateItemBorder();
                                }
                            if (cell != null && cell.Border != null)
                            {
                                if (cell.Border.Default != null && cell.Border.Default.BorderStyle != BorderStyles.None)
                                {
                                    if (top < cell.Border.Default.Thickness)
                                        top = cell.Border.Default.Thickness;
                                }
                                if (cell.Border.TopBorder != null && cell.Border.TopBorder.BorderStyle != BorderStyles.None)
                                {
                                    if (top < cell.Border.TopBorder.Thickness)
                                        top = cell.Border.TopBorder.Thickness;
                                }
                            }
                            if (cell != null)
                                cell.UpdateEvalItems(tablixModel, rowIndex, columnIndex);

                                //Get Bottom Height
                                rowIndex = tablixpageInfo.RowIndices.Last().Index;
                                columnIndex = tablixpageInfo.ColumnIndices[i].Index;
                            cell = columnIndex < tablixModel.Data[rowIndex].CellInfo.Count ? (Model.EnableVirtualEvaluation && Model.PerformanceSetting != null && Model.PerformanceSetting.PageCreation != PageCreation.Default && tablixModel.Data[rowIndex].CellInfo[columnIndex] != null) ? tablixModel.Data[rowIndex].CellInfo[columnIndex].CloneOnDemand("GetBorderGapSizeLastIndex") as TablixCellInfo : tablixModel.Data[rowIndex].CellInfo[columnIndex] : null;
                                if (cell != null && Model.EnableVirtualEvaluation)
                                {
                                    cell.SetEvalItems(tablixModel, rowIndex, columnIndex);
                                    cell.EvaluateItemBorder();
                                }
                            if (cell != null && cell.Border != null)
                            {
                                if (cell.Border.Default != null && cell.Border.Default.BorderStyle != BorderStyles.None)
                                {
                                    if (Height < cell.Border.Default.Thickness)
                                        Height = cell.Border.Default.Thickness;
                                }
                                if (cell.Border.BottomBorder != null && cell.Border.BottomBorder.BorderStyle != BorderStyles.None)
                                {
                                        if (Height < cell.Border.BottomBorder.Thickness)
                                            Height = cell.Border.BottomBorder.Thickness;
                                }
                            }
                            if (cell != null)
                                cell.UpdateEvalItems(tablixModel, rowIndex, columnIndex);
                            }  
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, so layout continues with whatever thickness
                // was gathered.
                ReportUtil.LogUnknownException(Model?.CommonProperties, "RE0583", "border gap size in report item", e, "GetBorderGapSize", "ReportItemModeler");
            }//Ignore all the exception.

            // For example, a 1px top border and a 0.5px bottom border give Math.Ceiling(1.5) = 2.
            return Math.Ceiling( Height + top );
        }

        /// <summary>
        /// Maps a report page number to this item's own page index. Pages the item is not on return
        /// -1, or 0 for repeated items, which then show their first page.
        /// </summary>
        public virtual int GetPage(int page, ReportItemViewMode viewMode)
        {
            LayoutReportItemModel locationInfo = null;

            // Any mode other than Print and Flow uses PageInfo.
            if (viewMode == ReportItemViewMode.Print)
                locationInfo = PrintPageInfo;
            else if (viewMode == ReportItemViewMode.Flow)
                locationInfo = FlowLayoutInfo;
            else if (PageInfo != null)
                locationInfo = PageInfo;

            if (locationInfo != null && locationInfo.BelongsTo != null && locationInfo.BelongsTo.Keys.Contains(page))
            {
                return locationInfo.BelongsTo[page];
            }
            else if (IsRepeat)
                return 0;
            return -1;
        }

        #endregion
        #region "Conversion Methods"

        /// <summary>
        /// Tries to parse the object with the given type
        /// </summary>
        /// <typeparam name="T">Type of parsed data</typeparam>
        /// <param name="value">Data to be parsed</param>
        /// <returns>Returns the parsed output with default typed as T</returns>
        public T TryParse<T>(object value)
        {
            try
            {
                // Converts with the invariant culture and returns default(T) for null or on any
                // failure. TryParse<int>("12") gives 12; TryParse<int>("abc") gives 0.
                if (value == null)
                    return default(T);
                else
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Parse the enum member to respective enum type
        /// </summary>
        /// <param name="enumMember">Enum member</param>
        /// <typeparam name="T">Type of enum</typeparam>
        /// <returns>Returns enum value of type T</returns>
        public T TryEnum<T>(string enumMember) where T : struct
        {
            try
            {
                T member;
                // Matching ignores case, so "center" finds Center. When parsing fails, the out
                // value is default(T), which is returned.
                Enum.TryParse<T>(enumMember, true, out member);
                return member;
            }
            catch
            {
                return default(T);
            }
        }

        #endregion

        #region "Modeler Implementation"

        /// <summary>
        /// Copies the definition-level state of this model onto another model instance, usually a
        /// fresh one from GetModel.
        /// </summary>
        public void UpdateModel(IReportItemModeler itemModel)
        {
            itemModel.ReportItem = ReportItem;
            itemModel.DataSetName = DataSetName;
            itemModel.CanGrow = CanGrow;
            itemModel.CanShrink = CanShrink;
            itemModel.IsSubReportChild = IsSubReportChild;
            itemModel.IsTablixChild = IsTablixChild;
            itemModel.IsTablixInnerChild = IsTablixInnerChild;
            itemModel.IsHiddenDynamic = IsHiddenDynamic;
            itemModel.ContainerModel = ContainerModel;
            itemModel.ExpFilters = ExpFilters;
            itemModel.ExpSorting = ExpSorting;
            itemModel.KeepTogether = KeepTogether;
            itemModel.Name = Name;
            itemModel.ItemName = ItemName;
            itemModel.DocumentMapLabel = DocumentMapLabel;
            itemModel.IsRepeat = IsRepeat;
            // Charts, maps and gauges get a newly generated unique ItemName, written to both this
            // model and the copy.
            if (this.ModelType == ModelType.ChartModel || this.ModelType == ModelType.MapModel || this.ModelType == ModelType.GaugeModel)
                itemModel.ItemName = ItemName = ReportUtil.GetUniqueItemName("DataVisualEval");
            
            itemModel.HasVisualization = HasVisualization;
            itemModel.Top = Top;
            itemModel.Left = Left;
            itemModel.Width = Width;
            itemModel.Height = Height;
            itemModel.Model = Model;
            itemModel.ModelType = ModelType;
            itemModel.ToggleItem = ToggleItem;
            itemModel.PageBreak = PageBreak;
            if (ErrorInformation != null)
            {
                // The copy receives its own ErrorInformation object, so changes to one do not
                // affect the other.
                itemModel.ErrorInformation = new ErrorInformation();
                itemModel.ErrorInformation.Code = ErrorInformation.Code;
                itemModel.ErrorInformation.Message = ErrorInformation.Message;
                itemModel.ErrorInformation.Detail = ErrorInformation.Detail;
                itemModel.ErrorInformation.Exception = ErrorInformation.Exception;
            }

            // Tablix children also receive cloned descendants, re-pointed to the copy through
            // GetItemModels.
            if (IsTablixChild || IsTablixInnerChild)
            {
                if (ReportItemModelers != null)
                    itemModel.ReportItemModelers = GetItemModels(itemModel);
            }
        }

        /// <summary>
        /// Drops evaluation data for this item and every model in ReportItemModelers.
        /// </summary>
        public virtual void DisposeEvalObjects()
        {
            this.DataSource = null;

            if (this.ReportItemModelers != null)
            {
                foreach (IReportItemModeler reportItemModeler in this.ReportItemModelers)
                {
                    reportItemModeler.DisposeEvalObjects();
                }
            }
        }

        /// <summary>
        /// Recursively releases cloned models: children first, then this model's references,
        /// including its document-map node.
        /// </summary>
        public virtual void DisposeClonedReportItemObj()
        {
            if (ReportItemModelers != null)
            {
                foreach (IReportItemModeler reportItemModeler in this.ReportItemModelers)
                {
                    reportItemModeler.DisposeClonedReportItemObj();
                }

                ReportItemModelers.Clear();
            }

            if (this.DocumentMapInfo != null)
            {
                this.DocumentMapInfo.Dispose();
                this.DocumentMapInfo = null;
            }
            DocumentMapLabel = null;
            ReportItemModelers = null;
            ReportItem = null;
            ContainerModel = null;
            DataSetName = null;
            ExpFilters = null;
            Name = null;
            Model = null;
            ToggleItem = null;
            ExpFilters = null;
            ExpSorting = null;
            PageModelFactory = null;
            FlowLayoutInfo = null;
            PageInfo = null;
            PrintPageInfo = null;

        }

        /// <summary>
        /// Full teardown: clears evaluation data, disposes every model in ReportItemModelers, then
        /// releases this model's own references and error state.
        /// </summary>
        public virtual void DisposeReportItemObj()
        {
            this.DisposeEvalObjects();

            if (this.ReportItemModelers != null)
            {
                foreach (IReportItemModeler reportItemModeler in this.ReportItemModelers)
                {
                    reportItemModeler.DisposeReportItemObj();
                }
            }

            if (ReportItemModelers != null)
            {
                ReportItemModelers.Clear();
            }

            if (this.DocumentMapInfo != null)
            {
                this.DocumentMapInfo.Dispose();
                this.DocumentMapInfo = null;
            }
            DocumentMapLabel = null;
            ReportItemModelers = null;
            Model = null;
            ReportItem = null;
            FlowLayoutInfo = null;
            PageInfo = null;
            PrintPageInfo = null;
            ContainerModel = null;
            DataSetName = null;
            ExpSorting = null;
            ExpFilters = null;
            Name = null;
            ToggleItem = null;
            PageModelFactory = null;
            ReportItem = null;
            ToggleInfo = null;
            PageModelFactory = null;
            ExceptionDetails = null;
            DataSetName = null;
            ToggleItemsName = null;
            ToolTip = null;
            ErrorInformation = null;
        }

        /// <summary>
        /// Gets the afforded page info according to its height.
        /// </summary>
        public virtual List<ReportPageInfo> GetPageInfo(ReportItemViewMode updateMode)
        {
            // The base class returns null, which makes GetMargin fall back to the layout info or
            // declared size.
            return null;
        }

        /// <summary>
        /// Gets the afforded page info according to its height.
        /// </summary>
        public virtual List<double> GetPageWidths(ReportItemViewMode updateMode)
        {
            return null;
        }
        /// <summary>
        /// Collection of ReportItemModels 
        /// </summary>
        /// <returns>Returns the collection of ReportItemModels.</returns>
        public ReportModelContentCollection GetItemModels(IReportItemModeler containerModel)
        {
            // Clones each direct child with GetModel, attaches the clone to containerModel, and
            // appends the clone's own descendants. The result is the flat collection
            // ReportItemModelers expects. ReportItemModelers must be non-null here.
            ReportModelContentCollection itemCollection = new ReportModelContentCollection();

            foreach (IReportItemModeler item in this.ReportItemModelers.Where(item => item.ContainerModel == this))
            {
                IReportItemModeler itemModel = item.GetModel();
                itemCollection.Add(itemModel);
                itemModel.ContainerModel = containerModel;
                if (itemModel.ReportItemModelers != null)
                    itemCollection.AddRange(itemModel.ReportItemModelers);
            }
            return itemCollection;
        }

        public virtual void UpdateReportNavigationInfo(int pageNo, ReportItemViewMode layoutMode)
        {
            if (DocumentMapInfo != null)
            {
                // Page numbers arrive 0-based and are stored 1-based, so page 0 is recorded as 1.
                // The node is then released, so only its first page is recorded.
                DocumentMapInfo.PageNo = pageNo + 1;
                DocumentMapInfo = null; //Once page is created,previous nodes not take any part in traverseall method in ReportModel.
            }
            // The bookmark's page and position are updated for every page the item lands on, so
            // the last call wins.
            if (!string.IsNullOrEmpty(Bookmark) && Model.BookmarkInfos != null && Model.BookmarkInfos.ContainsKey(Bookmark))
            {
                Model.BookmarkInfos[Bookmark].PageNo = pageNo + 1;
                Model.BookmarkInfos[Bookmark].LeftPosition = Left;
                Model.BookmarkInfos[Bookmark].TopPosition = Top;
            }
        }

        #endregion

        #region "Evaluating the report items"
        public void EvaluateReportItemsModels()
        {
            // Evaluates the child models once, when there are any and the item is not hidden.
            if (this.ReportItemModelers != null && !IsItemHidden() && this.ReportItemModelers.Count > 0)
            {
                //Added to dispose the PageModelFactory object which created in Page creation. 
                if (PageModelFactory != null)
                    this.PageModelFactory = null;

                if (this.ReportItemModelers != null)
                {

                    //Added to update Datasource into this level. The datasource should be available to sub report item and other level item.
                    //Because the other level report is not evaluated on RD level. The evaluation process is performed in corresponding item level.

                    for (int i = 0; i < ReportItemModelers.Count; i++)
                    {
                        IReportItemModeler itemModel = ReportItemModelers[i];

                        // Child container-type models without their own DataSource inherit this
                        // one. Text boxes, lines and images do not need it. A subreport and the
                        // modelers after it are skipped by advancing the index by its modeler
                        // count. For example, a subreport at index 2 with 4 modelers resumes at 7.
                        if (itemModel != null && (itemModel.ModelType != ModelType.TextBoxModel && itemModel.ModelType != ModelType.LineModel && itemModel.ModelType != ModelType.ImageModel
                            && itemModel.ModelType != ModelType.SubReportModel && itemModel.DataSource == null))
                        {
                            itemModel.DataSource = DataSource;
                        }
                        else if (itemModel != null && itemModel.ModelType == ModelType.SubReportModel && itemModel.ReportItemModelers != null)
                            i += itemModel.ReportItemModelers.Count;
                    }

                    this.ReportItemModelers.Evaluate();
                    
                    // Inside a tablix, the item counts as dynamically hidden if any child is;
                    // elsewhere, only if all children are. The list is known to be non-empty here,
                    // so All is never true by default.
                    if (IsTablixChild)
                    {
                        IsHiddenDynamic = ReportItemModelers.Any(x => x.Hidden && x.IsHiddenDynamic); //If any one child is visible, the outer item will be visible.
                    }
                    else
                    {
                        IsHiddenDynamic = ReportItemModelers.All(x => x.Hidden && x.IsHiddenDynamic);    //If any one child is not visible, the outer item will be hidden.                   
                    }
                }
            }
        }

        internal string GetExpressionKey(string value)
        {
            try
            {
                // Null stays null. A ReportException is collected in ExceptionDetails and null
                // returned; any other exception is logged and rethrown.
                return value == null ? null : Model.GetExpressionKey(value);
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                    AddExceptionDetails((ex as ReportException).ErrorInformation);
                else
                {
                    ReportUtil.LogUnknownException(Model?.CommonProperties, "RE0583", "expression key in report item", ex, "GetExpressionKey", "ReportItemModeler");
                    throw;
                }
            }
            return null;
        }

        internal string GetExpressionKey(object value)
        {
            // Converts with the invariant culture first, so a double 1.5 becomes "1.5" whatever
            // the thread culture.
            return GetExpressionKey(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        public object GetEvalExpression(string key)
        {
            try
            {
                // Same error handling as GetExpressionKey: a ReportException is collected and null
                // returned, other exceptions are logged and rethrown.
                return Model.GetEvalExpression(key);
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                    AddExceptionDetails((ex as ReportException).ErrorInformation);
                else
                {
                    ReportUtil.LogUnknownException(Model?.CommonProperties, "RE0583", "expression key in report item", ex, "GetEvalExpression", "ReportItemModeler");
                    throw;
                }
            }
            return null;
        }

        public string GetEvalExpressionString(string key)
        {
            try
            {
                // Returns the value as a string, with the same error handling as
                // GetEvalExpression.
                return Model.GetEvalExpressionString(key);
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                    AddExceptionDetails((ex as ReportException).ErrorInformation);
                else
                {
                    ReportUtil.LogUnknownException(Model?.CommonProperties, "RE0583", "expression string in report item", ex, "GetEvalExpression", "ReportIteModeler");
                    throw;
                }
            }
            return null;
        }
        
        public bool GetContainerHidden()
        {
            // Recursive: true if any ancestor in the ContainerModel chain is hidden.
            if (ContainerModel != null)
            {
                if (ContainerModel.Hidden)
                    return true;
                else
                    return ContainerModel.GetContainerHidden();
            }
            return false;
        }

        public bool GetContainerHasRenderFormat()
        {
            // Recursive: true if any ancestor in the ContainerModel chain has a render format.
            if (ContainerModel != null)
            {
                if (ContainerModel.HasRenderFormat)
                {
                    return true;
                }
                return ContainerModel.GetContainerHasRenderFormat();
            }
            return false;
        }

        public bool IsItemHidden()
        {
            // Looks only one level up. A visible item counts as hidden when its container is
            // hidden and has no toggle. A hidden item counts as hidden only when it has no toggle
            // of its own, since a toggled item can still be shown.
            if (!Hidden && this.ContainerModel != null)
                return ContainerModel.Hidden && string.IsNullOrEmpty(this.ContainerModel.ToggleItem);
            return (this.Hidden && string.IsNullOrEmpty(this.ToggleItem));
        }

        private void collection_ReportItemsEvaluated(object sender, ReportItemsEvaluatedEventArgs e)
        {
            // Unsubscribes first, so this handler runs once per collection; it then empties the
            // collection and reports the outcome as this item's evaluation.
            ReportModelContentCollection reportItemCollection = sender as ReportModelContentCollection;

            reportItemCollection.ReportItemsEvaluated -= new ReportItemsEvaluatedHanlder(collection_ReportItemsEvaluated);

            reportItemCollection.Clear();

            this.RaiseReportItemEvaluated(e.Exception);

        }

        /// <summary>
        /// Evaluate the report items
        /// </summary>
        public virtual void Evaluate()
        {
            // The base evaluation has nothing to compute and only signals completion.
            RaiseReportItemEvaluated(null);
        }

        public virtual void EvaluateItemProperties()
        {
            // Only tablix children evaluate their nested items here, and only while the model does
            // not suppress child evaluation.
            if (ReportItemModelers != null && IsTablixChild && !Model.IgnoreChildItemPropertiesEvalCall)
            {
                foreach (IReportItemModeler modeler in ReportItemModelers)
                {
                    if (Model.EnableVirtualEvaluation)
                    {
                        // Under virtual evaluation each child's failures are collected instead of
                        // thrown. The cast assumes every child derives from ReportItemModeler.
                        ReportItemModeler v = modeler as ReportItemModeler;
                        try
                        {
                            modeler.EvaluateItemProperties();
                        }
                        catch (Exception ex)
                        {
                            if(ex is ReportException)
                                v.AddExceptionDetails((ex as ReportException).ErrorInformation);
                            else
                            {
                                ReportException error = ReportUtil.UpdateException(Model?.CommonProperties, "RE0559", null, modeler.Name, null, null, null, ex.StackTrace, ex);

                                v.AddExceptionDetails(error.ErrorInformation);
                            }
                        }
                        // Called for every child; it only changes anything when that child
                        // collected errors.
                        v.SetErrorInformation("RE0560");
                    }
                    else
                        modeler.EvaluateItemProperties();
                }
            }
        }
        /// <summary>
        /// Evaluate the item border
        /// </summary>
        public virtual void EvaluateItemBorder()
        {
        }

        public virtual void EvaluateUpdateSizeItemProperties()
        {
            // Hidden items skip re-evaluation. Inside a tablix, only children whose size can
            // change are re-evaluated: those that can grow or shrink, plus rectangles and
            // subreports.
            if (Hidden)
                return;

            if (ReportItemModelers != null && IsTablixChild)
            {
                foreach (IReportItemModeler modeler in ReportItemModelers)
                {
                    if ((modeler.CanGrow || modeler.CanShrink || modeler.ModelType == ModelType.RectangleModel || modeler.ModelType == ModelType.SubReportModel))
                    {
                        modeler.EvaluateUpdateSizeItemProperties();
                    }
                }
            }
        }

        private Stream GetImgStream(string imgstr)
        {
            // Decodes base64 text into an in-memory stream; the caller owns the stream. Text that
            // is not valid base64 makes Convert.FromBase64String throw a FormatException.
            byte[] bytes = Convert.FromBase64String(imgstr);
            return new MemoryStream(bytes);
        }

        #region "Get Model"
        public virtual IReportItemModeler GetModel()
        {
            // The base class cannot clone itself; concrete models return a new instance, which
            // UpdateModel then fills in.
            return null;
        }

        public void InitializeToggleItems()
        {
            ReportToggleInfo itemInfo = null;
            // Only items outside tablixes register. Items sharing the same ToggleItem are
            // collected in one ReportToggleInfo entry of ToggleItemsModel.
            if (!string.IsNullOrEmpty(ToggleItem) && !IsTablixChild && !IsTablixInnerChild)
            {
                if (itemInfo == null)
                    itemInfo = new ReportToggleInfo();

                if (!Model.ToggleItemsCollection.Contains(itemInfo))
                    Model.AddToggleInfo(itemInfo);

                if (Model.ToggleItemsModel.Keys.Contains(ToggleItem))
                {
                    Model.ToggleItemsModel[ToggleItem].ReportItems.Add((IReportItemModeler)this);
                }
                else
                {
                    Model.ToggleItemsModel.Add(ToggleItem, itemInfo);
                    Model.ToggleItemsModel[ToggleItem].ReportItems.Add((IReportItemModeler)this);
                }
            }
        }

        public void AddEditableItems()
        {
            // Tablix children are excluded, and the first item registered under a Name keeps the
            // slot.
            if (!this.IsTablixChild && Model.EditableItemModel != null && !Model.EditableItemModel.ContainsKey(this.Name))
                Model.EditableItemModel.Add(this.Name, this);
        }

        /// <summary>
        /// Update the textbox with toggle properties
        /// </summary>
        /// <param name="itemName"> Text box Name </param>
        /// <returns> return the text box model</returns>
        public virtual TextboxModel GetTextBoxModel(string itemName)
        {
            try
            {
                // Looks up the body text box named itemName, marks it as a toggle, registers this
                // item as toggled by it and flags the model as having toggles. Returns null if no
                // such text box exists or on error, with the error collected.
                IEnumerable<IReportItemModeler> items = Model.BodyReportItemModels.Where(
                    (t) => t.Name == itemName && t.ModelType == ModelType.TextBoxModel);
                if (items.Count() > 0)
                {
                    TextboxModel textBox = items.First() as TextboxModel;
                    textBox.IsToggle = true;
                    textBox.AddReportItemToggle(this.Name);
                    Model.isContainsToggle = true;
                    return textBox;
                }
            }
            catch(Exception e)
            {
                if (e is ReportException)
                    AddExceptionDetails((e as ReportException).ErrorInformation);
                else
                {
                    ReportException exception = ReportUtil.UpdateException(Model?.CommonProperties, "RE0556", null, this.Name, null, null, e.Message, e.StackTrace, e);
                    AddExceptionDetails(exception.ErrorInformation);
                }
            }
            return null;
        }

        #endregion

        #region "Layout Calculation"

        public virtual bool UpdateHeight(double firstPageHeight, LayoutReportItemModel locationInfo, double preferredHeight, ReportItemViewMode itemViewMode)
        {
            // A hidden item takes zero height when dynamically hidden, otherwise its rounded
            // declared height; either way sizing ends there.
            if (Hidden || GetContainerHidden())
            {
                locationInfo.ActualHeight = IsHiddenDynamic ? 0 : ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, Height, 0);
                return true;
            }

            locationInfo.ActualHeight = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, Height, 0);

            // An errored item occupies a single page at its declared height.
            if (this.HasError())
            {
                locationInfo.TotalPages = 1;
                return true;
            }

            return false;
        }

        public virtual bool UpdateWidth(double firstPageWidth, LayoutReportItemModel locationInfo, double preferredWidth, ReportItemViewMode itemViewMode)
        {
            if (Hidden || GetContainerHidden())
            {
                // The hidden path uses the unrounded declared Width, while the visible path rounds
                // it.
                locationInfo.ActualWidth = IsHiddenDynamic ? 0 : Width;
                return true;
            }

            locationInfo.ActualWidth = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, Width, 0);

            if (this.HasError())
            {
                return true;
            }

            return false;
        }

        #endregion
        #region "Event Raising Methods "

        /// <summary>
        /// Get the ReportItem Model's data
        /// </summary>
        /// <returns>ReportDataResult instace which holds the columns and records</returns>
        public virtual ReportDataResult GetItemData(Dictionary<string, List<string>> filterData = null, bool isSchema = false)
        {
            // The base class has no data to expose.
            return null;
        }

        /// <summary>
        /// Raise the OnReportItemLoaded event
        /// </summary>
        /// <param name="e">Exception while loading the reportItem</param>
        public void RaiseReportItemLoaded(Exception e)
        {
            // Raised only when there are subscribers.
            if (ReportItemLoaded != null)
                ReportItemLoaded(this, new ReportItemLoadedEventArgs()
                {
                    Exception = e
                });
        }

        /// <summary>
        /// Raise the OnReportItemEvaluated event
        /// </summary>
        /// <param name="e">Exception while loading the reportItem</param>
        public void RaiseReportItemEvaluated(Exception e)
        {
            // IsEvaluateCompleted is set after the handlers run, even when they were given an
            // exception.
            if (ReportItemEvaluated != null)
                ReportItemEvaluated(this, new ReportItemEvaluatedEventArgs()
                {
                    Exception = e
                });
            IsEvaluateCompleted = true;
        }

        internal void UpdatePageModelFactory(bool iswidth, ReportItemViewMode itemViewMode)
        {
            // The width pass must come first: it creates the factory and copies the report-level
            // page settings. The height pass only copies WidthPageCount and relayouts, and it
            // fails on a null factory.
            if (iswidth)
            {
                if (this.PageModelFactory == null)
                    PageModelFactory = new PageModelFactory(this);

                PageModelFactory.Margin = Model.PageModelFactory.Margin;
                PageModelFactory.HeaderHeight = PageModelFactory.headerHeight = Model.PageModelFactory.HeaderHeight;
                PageModelFactory.FooterHeight = PageModelFactory.footerHeight = Model.PageModelFactory.FooterHeight;
                PageModelFactory.PageHeight = Model.PageModelFactory.PageHeight;
                PageModelFactory.PageWidth = Model.PageModelFactory.PageWidth;
                PageModelFactory.MaxHeight = Model.PageModelFactory.MaxHeight;

                PageModelFactory.LayoutLeftStartPage = LayoutPageLeftNumber;
                PageModelFactory.InteractiveHeight = Model.PageModelFactory.InteractiveHeight;
                PageModelFactory.Columns = Model.PageModelFactory.Columns;
                PageModelFactory.ColumnSpacing = Model.PageModelFactory.ColumnSpacing;

                // The layout method chosen matches the view mode, and the flag passed says whether
                // this is the width pass.
                if (itemViewMode == ReportItemViewMode.Flow)
                    PageModelFactory.UpdateFlowPageLayout(true);
                else if (itemViewMode == ReportItemViewMode.Normal)
                    PageModelFactory.UpdatePageLayout(true);
                else
                    PageModelFactory.UpdatePrintPageLayout(true);
            }
            else
            {
                PageModelFactory.WidthPageCount = Model.PageModelFactory.WidthPageCount;
                if (itemViewMode == ReportItemViewMode.Flow)
                    PageModelFactory.UpdateFlowPageLayout(false);
                else if (itemViewMode == ReportItemViewMode.Normal)
                    PageModelFactory.UpdatePageLayout(false);
                else
                    PageModelFactory.UpdatePrintPageLayout(false);
            }
        }

        #endregion
        #endregion
    }
}
