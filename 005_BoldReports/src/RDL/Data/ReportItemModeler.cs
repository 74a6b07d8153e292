/*
 * Defines the abstract base model that every report item model builds on. It turns an RDL report
 * item definition into expression keys through the shared ReportModel (GetExpressionKey, held in
 * the various Exp objects) and later evaluates those keys into values (GetEvalExpressionString,
 * held in the ExpVal objects). ReportException failures are collected in ExceptionDetails and
 * merged into one ErrorInformation by SetErrorInformation. Sizing and paging go through
 * UpdateSize, UpdateHeight, UpdateWidth, UpdatePageBreak, GetMargin and GetPage, which read
 * PageInfo, PrintPageInfo or FlowLayoutInfo according to the view mode. GetEvalItems moves
 * evaluated state out into a ReportItemEvaluationItems snapshot and SetEvalItems restores it, so
 * one model can be reused for many evaluations. Children live in ReportItemModelers and are told
 * apart from deeper descendants by ContainerModel.
 */
using BoldReports.RDL.DOM;
using BoldReports.RDL.ItemModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BoldReports.Windows;
using BoldReports.RDL.Internal;
using BoldReports.RDL.Layout;
using System.IO;
namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Represents a report item model.
    /// </summary>
    [JsonObject()]
    internal abstract class ReportItemModeler : IReportItemModeler
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets datasource to the report item.
        /// </summary>
        [JsonProperty()]
        public object DataSource { get; set; }
        /// <summary>
        /// Per-item page layout calculator. The width pass of UpdatePageModelFactory creates it and
        /// copies page settings into it from Model.PageModelFactory. GetEvalItems moves it into the
        /// snapshot and clears it here, and EvaluateReportItemsModels and the dispose methods also
        /// clear it.
        /// </summary>
        [JsonProperty()]
        internal PageModelFactory PageModelFactory { get; set; }

        /// <summary>
        /// Gets or sets the toggle information for <see cref="IReportItemModeler">IReportItemModeler</see>.
        /// </summary>
        [JsonProperty()]
        public ReportToggleInfo ToggleInfo { get; set; }

        /// <summary>
        /// Gets or sets Document Map Information for report items.
        /// </summary>
        [JsonProperty()]
        public DocumentMapInfo DocumentMapInfo { get; set; }

        /// <summary>
        /// Gets or set the document map label for report items.
        /// </summary>
        [JsonProperty()]
        public string DocumentMapLabel { get; set; }

        /// <summary>
        /// Gets or sets report bookmark for report items.
        /// </summary>
        [JsonProperty()]
        public string Bookmark { get; set; }

        /// <summary>
        /// Occurs when the report created or updated 
        /// </summary>
        public event ReportItemLoadedHandler ReportItemLoaded;

        /// <summary>
        /// Occurs when the report created or updated 
        /// </summary>
        public event ReportItemEvaluatedHanlder ReportItemEvaluated;

        /// <summary>
        /// Gets or sets breake information
        /// </summary>
        [JsonProperty()]
        public PageBreakInfo BreakInfo { get; set; }

        /// <summary>
        /// Gets ot Sets toggle report items
        /// </summary>
        [JsonProperty()]
        public List<string> ToggleItemsName { get; set; }

        /// <summary>
        /// Get or set the Dataset name which need to bind with report item
        /// </summary>
        [JsonProperty()]
        public string DataSetName { get; set; }

        /// <summary>
        /// Get or set report item exception details which need to update main error message
        /// </summary>
        [JsonProperty()]
        public List<ErrorInformation> ExceptionDetails { get; set; }

        /// <summary>
        /// Get or set the Report Model which is use for get information about other items
        /// </summary>
        [JsonProperty()]
        public ReportModel Model { get; set; }

        /// <summary>
        /// Get or set the name of the report item
        /// </summary>
        [JsonProperty()]
        public string Name { get; set; }

        /// <summary>
        /// Get or set the updated name of the report item
        /// </summary>
        [JsonProperty()]
        public string ItemName { get; set; }

        /// <summary>
        /// Get or set Tooltip of the report item
        /// </summary>
        [JsonProperty()]
        public string ToolTip { get; set; }

        /// <summary>
        /// Get or set Exception details which is occured while evaluate the report items
        /// </summary>
        [JsonProperty()]
        public ErrorInformation ErrorInformation { get; set; }


        /// <summary>
        /// Get or set a value indicating whether next level of visible model exist or not
        /// </summary>
        [JsonProperty()]
        public bool HasVisualization { get; set; }
        /// <summary>
        /// Get or set a value indicating whether next level of visible model exist or not
        /// </summary>
        [JsonProperty()]
        public bool HasRenderFormat { get; set; }

        /// <summary>
        /// Gets a value indicating whether report item contains error
        /// </summary>
        public bool HasError(ErrorInformation errorInformation)
        {
            // An ErrorInformation counts as an error only when it carries a non-empty message, so
            // a null info or an info with an empty message both give false.
            return errorInformation != null && !string.IsNullOrEmpty(errorInformation.Message);
        }

        /// <summary>
        /// Gets a value indicating whether the report item contains any performance issues 
        /// </summary>
        public string HasPerformanceError()
        {
            // Defaults to no performance issue, so any model type other than the three handled
            // below always yields the plain error text.
            bool hasPerformanceIssue = false;
            // Dispatches on the enum member's name and then casts this instance to the matching
            // model class to read its IsPerformanceIssue flag.
            switch (ModelType.ToString())
            {
                case "ChartModel":
                    hasPerformanceIssue = (this as ChartModel).IsPerformanceIssue;
                    break;
                case "TablixModel":
                    hasPerformanceIssue = (this as TablixModel).IsPerformanceIssue;
                    break;
                case "MapModel":
                    hasPerformanceIssue = (this as MapModel).IsPerformanceIssue;
                    break;
            }
            // Returns the placeholder text to show in place of the item: "#Performance Problem"
            // when the model flagged a performance issue, otherwise "#Error".
            return (!hasPerformanceIssue) ? "#Error" : "#Performance Problem";
        }

        /// <summary>
        /// Gets a value indicating whether this instance has errors.
        /// </summary>
        /// <value><c>true</c> if this instance has errors; otherwise, <c>false</c>.</value>
        public bool HasError()
        {
            // Uses the same rule as the overload above, applied to this item's own
            // ErrorInformation. A null info means no error.
            if (ErrorInformation == null) return false;
            return !string.IsNullOrEmpty(ErrorInformation.Message);
        }

        /// <summary>
        /// Returns the name used for this item in data output: DataElementName when it is set,
        /// otherwise the item's Name.
        /// </summary>
        public string GetElementName()
        {
            // Only a non-empty DataElementName is validated; items without one fall back to Name
            // without any check.
            if (!string.IsNullOrEmpty(ReportItem.DataElementName))
            {
                // For text boxes, spaces become underscores only for this check, so "Sales Total"
                // is tested as "Sales_Total". The returned value still keeps the spaces. When the
                // check returns true, exception RE0060 is thrown with the name as written.
                if (ReportUtil.ItemNameHasCLSCompliant((ReportItem is TextBox ? ReportItem.DataElementName.Replace(" ", "_") : ReportItem.DataElementName)))
                    throw ReportUtil.UpdateException(Model?.CommonProperties, "RE0060", ReportItem.DataElementName);
                return ReportItem.DataElementName;
            }
            return ReportItem.Name;
        }

        /// <summary>
        /// Add exception to the report item.
        /// </summary>
        /// <param name="ex">Exception to be adding.</param>
        internal void AddException(Exception ex)
        {
            // Converts the exception to ErrorInformation, raises the model's report exception
            // event with its code, message and detail, and stores the result as this item's single
            // ErrorInformation. Any earlier info is replaced.
            var info = ReportUtil.GetErrorInformation(ex);
            // Handled records what the event subscribers answered. The info is stored either way,
            // so HasError stays true even when the exception was handled.
            info.Handled = Model.RaiseReportExceptionEvent(info.Code, info.Message, null, info.Detail, ReportUtil.MethodName, ReportUtil.ClassName);
            ErrorInformation = info;
        }

        /// <summary>
        /// Collects errors without throwing, so evaluation of the remaining properties can go on.
        /// The list is created on first use, and SetErrorInformation later merges all entries into
        /// one ErrorInformation.
        /// </summary>
        internal void AddExceptionDetails(ErrorInformation ex)
        {
            if (ExceptionDetails == null)
            {
                ExceptionDetails = new List<ErrorInformation>();
            }
            ExceptionDetails.Add(ex);
        }

        /// <summary>
        /// Gets a value indicating whether the report item can grow its size while rendering.
        /// </summary>        
        [JsonProperty()]
        public bool CanGrow { get; set; }

        /// <summary>
        /// Gets a value indicating whether report item has fixed size.
        /// </summary>
        [JsonProperty()]
        public bool CanShrink { get; set; }

        /// <summary>
        /// Gets a value indicatin whether the report item is loaded or not
        /// </summary>
        [JsonProperty()]
        public bool IsLoaded { get; set; }

        /// <summary>
        /// Gets a value indicating whether the report item is subreport child or not
        /// </summary>
        [JsonProperty()]
        public bool IsSubReportChild { get; set; }

        /// <summary>
        /// Gets a value indicating the Layout page top number of report items
        /// </summary>
        [JsonProperty()]
        public int LayoutPageTopNumber { get; set; }

        /// <summary>
        /// Gets a value indicating the Layout page left number of report items
        /// </summary>
        [JsonProperty()]
        public int LayoutPageLeftNumber { get; set; }

        /// <summary>
        /// Gets a value that indicates the report item model is parent of report items in tablix
        /// </summary>
        [JsonProperty()]
        public bool HasParentToggle { get; set; }

        /// <summary>
        /// Gets a value that indicating whether the report item visibility is changed by user
        /// </summary>
        [JsonProperty()]
        public bool ResetPageNumber { get; set; }

        /// <summary>
        /// Gets or Sets the refernec of Globals
        /// </summary>
        [JsonProperty()]
        public bool HasGlobals { get; set; }

        /// <summary>
        /// Gets or sets whether the report element is Hidden or not
        /// </summary>
        [JsonProperty()]
        public bool Hidden { get; set; }

        /// <summary>
        /// Gets or sets whether evaluation API is completed or not
        /// </summary>
        [JsonProperty()]
        public bool IsEvaluateCompleted { get; set; }

        /// <summary>
        /// Gets or sets whether evaluation API started or not
        /// </summary>
        [JsonProperty()]
        public bool IsEvaluateStarted { get; set; }

        /// <summary>
        /// Gets or sets whether update size API started or not
        /// </summary>
        [JsonProperty()]
        public bool IsUpdateSizeStarted { get; set; }

        /// <summary>
        /// Gets or sets whether UpdateSize API is completed or not
        /// </summary>
        [JsonProperty()]
        public bool IsUpdateSizeCompleted { get; set; }

        /// <summary>
        /// Gets or sets whether visibility of the report element is dynamically changing or not
        /// </summary>
        [JsonProperty()]
        public bool IsHiddenDynamic { get; set; }

        /// <summary>
        /// Gets or sets the page of the report element to be placed
        /// </summary>
        [JsonProperty()]
        public string PageName { get; set; }

        /// <summary>
        /// Gets or sets whether report element is toggle or not
        /// </summary>
        [JsonProperty()]
        public bool IsToggle { get; set; }

        /// <summary>
        /// Gets or sets type of the report item
        /// </summary>
        [JsonProperty()]
        public ModelType ModelType { get; set; }

        /// <summary>
        /// Gets or sets the reference of reportitemmodel in which it is placed
        /// </summary>
        [JsonProperty()]
        public IReportItemModeler ContainerModel { get; set; }
        [JsonProperty()]
        public IReportItemModeler ParentModel { get; set; }

        /// <summary>
        /// Backing field for ReportItemModelers. The collection can hold more than direct children:
        /// GetItemModels appends each child's own modelers to the same flat list. For that reason
        /// GetEvalItems, SetEvalItems and GetItemModels keep only entries whose ContainerModel is
        /// this item.
        /// </summary>
        private ReportModelContentCollection _reportItemModelers;
        /// <summary>
        /// Gets or sets the collection of childrens of the report item
        /// </summary>
        [JsonProperty()]
        public ReportModelContentCollection ReportItemModelers
        {
            get
            {
                return _reportItemModelers;
            }
            set
            {
                _reportItemModelers = value;
            }
        }

        /// <summary>
        /// Gets or sets the page break information to update next page start for report item
        /// </summary>
        [JsonProperty()]
        public BreakLocation PageBreak { get; set; }

        /// <summary>
        /// Gets or Sets a value indicating whether to keep the Tablix on single page
        /// </summary>
        [JsonProperty()]
        public bool KeepTogether { get; set; }

        /// <summary>
        /// Gets or sets the Report Item in rdl layout format
        /// </summary>
        [JsonProperty()]
        public ReportItem ReportItem { get; set; }

        /// <summary>
        /// Gets or sets the left position of the report item
        /// </summary>
        [JsonProperty()]
        public double Left { get; set; }

        /// <summary>
        /// Gets or sets the top position of the report item
        /// </summary>
        [JsonProperty()]
        public double Top { get; set; }

        /// <summary>
        /// Gets or sets the width of the report item
        /// </summary>
        [JsonProperty()]
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the height of the report item
        /// </summary>
        [JsonProperty()]
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets the actual height of the report item
        /// </summary>
        [JsonProperty()]
        public double ActualHeight { get; set; }

        /// <summary>
        /// Gets or sets the actual width of the report item
        /// </summary>
        [JsonProperty()]
        public double ActualWidth { get; set; }

        /// <summary>
        /// Gets or sets print page column count
        /// </summary>
        [JsonProperty()]
        public int PrintPageColumnCount { get; set; }

        /// <summary>
        /// Gets or sets filters needs to applied on the report item
        /// </summary>
        [JsonProperty()]
        public List<ExpFilter> ExpFilters { get; set; }

        /// <summary>
        /// Gets or sets sorting needs to applied on the report item
        /// </summary>
        [JsonProperty()]
        public List<SortExpression> ExpSorting { get; set; }

        /// <summary>
        /// Gets or sets report layout information used at print layout view
        /// </summary>
        [JsonProperty()]
        public LayoutReportItemModel PrintPageInfo { get; set; }

        /// <summary>
        /// Gets or sets report layout information used at page layout view
        /// </summary>
        [JsonProperty()]
        public LayoutReportItemModel PageInfo { get; set; }

        /// <summary>
        /// Gets or sets report layout information used at flow layout view
        /// </summary>
        [JsonProperty()]
        public LayoutReportItemModel FlowLayoutInfo { get; set; }

        /// <summary>
        /// Gets or sets whether reporti tem is tablixchild or not
        /// </summary>
        [JsonProperty()]
        public bool IsTablixChild { get; set; }
        /// <summary>
        /// Gets or sets whether reporti tem is tablixchild or not
        /// </summary>
        [JsonProperty()]
        public bool IsTablixInnerChild { get; set; }

        /// <summary>
        /// Gets or sets whether report item is repeat or not
        /// </summary>
        [JsonProperty()]
        public bool IsRepeat { get; set; }

        /// <summary>
        /// Gets or sets the evaluation items to be updated to report item from EvaluationItems reference
        /// </summary>
        [JsonProperty()]
        public ReportItemEvaluationItems EvaluationItems { get; set; }

        /// <summary>
        /// Gets or sets toggele item name which toggle the visibility of report item
        /// </summary>
        [JsonProperty()]
        public string ToggleItem { get; set; }

        /// <summary>
        /// Gets or sets whether report item has - hyphen char or not
        /// </summary>
        [JsonProperty()]
        public bool HasHyphenText { get; set; }

        /// <summary>
        /// Gets or sets whether expression has cumulative function or not
        /// </summary>
        [JsonProperty()]
        public bool HasCumulative { get; set; }
        #endregion Public Properties

        #region Public APIs

        /// <summary>
        /// Loads child elements of the report item.
        /// </summary>
        public virtual void Load()
        {
            // The base load does no work of its own; it raises ReportItemLoaded with no exception
            // so that listeners see completion. Derived models that override Load are expected to
            // raise the event themselves.
            this.RaiseReportItemLoaded(null);
        }

        /// <summary>
        /// Walks up ParentGroup while the group's Type is Group and returns the first ancestor of
        /// another type. If info itself is not a Group it is returned unchanged. Example: a Group
        /// whose parent is a Group whose parent is a Detail returns that Detail. A chain made only
        /// of groups returns null.
        /// </summary>
        internal BaseGroupInfo GetParanetGroup(BaseGroupInfo info)
        {
            if (info == null)
            {
                return null;
            }
            if (info.Type != GroupType.Group)
            {
                return info;
            }
            return GetParanetGroup(info.ParentGroup);
        }

        /// <summary>
        /// Gives GroupType.None when GetParanetGroup finds no ancestor that is not a Group.
        /// </summary>
        internal GroupType GetParanetGroupType(BaseGroupInfo info)
        {
            BaseGroupInfo groupInfo = GetParanetGroup(info);
            return groupInfo != null ? groupInfo.Type : GroupType.None;
        }

        /// <summary>
        /// Returns the expression key of the Hidden value, or null when there is no visibility or
        /// no Hidden value. It also records whether visibility can change at run time and registers
        /// any toggle item.
        /// </summary>
        internal string UpdateVisibility(Visibility visibility)
        {
            string visibilityKey = null;
            if (visibility != null)
            {
                if (visibility.Hidden != null)
                {
                    // A Hidden value starting with "=" is an expression, so the item's visibility
                    // can differ per instance. When the model shrinks to content, even a constant
                    // value is treated as dynamic.
                    if (visibility.Hidden.StartsWith("=") || this.Model.ShrinkToContent)
                    {
                        this.IsHiddenDynamic = true;
                        // The check ignores case, so "=Cumulative(" and "=CUMULATIVE(" both set
                        // HasCumulative.
                        if (visibility.Hidden.ToUpper().Contains("CUMULATIVE(")) HasCumulative = true;
                    }
                    visibilityKey = GetExpressionKey(visibility.Hidden);
                }
                if (visibility.ToggleItem != null)
                {
                    // A toggle item makes visibility both user-controlled and dynamic, so both
                    // flags are set together.
                    this.HasParentToggle = this.IsHiddenDynamic = true;
                    // Inside a subreport the toggle name is prefixed with the subreport name. For
                    // example, subreport "Sub1" with toggle "Tb1" gives "Sub1_Tb1", which keeps
                    // toggles from different subreport instances apart.
                    ToggleItem = Model.IsSubReport ? Model.SubReportName + "_" + visibility.ToggleItem : visibility.ToggleItem;
                    // Validation runs after ToggleItem is assigned because ValidateToggleScope
                    // compares that name against the page header and footer items.
                    this.ValidateToggleScope();
                    // A toggle needs interactive processing, so the model is told about an
                    // on-demand limitation.
                    this.Model.UpdateOnDemandProcessLimitation(true);
                }
            }
            return visibilityKey;
        }

        /// <summary>
        /// Turns the RDL action list into expression keys for the bookmark link, hyperlink and
        /// drillthrough. It returns null when there is no ActionInfo or no action list.
        /// </summary>
        internal ReportActionInfoExp GetActionInfo(ActionInfo actionInfo)
        {
            if (actionInfo != null && actionInfo.Actions != null)
            {
                // Only one action per item is supported. More than one throws RE0173 with the type
                // name minus "Model" (TextBoxModel becomes "TextBox") and the item name.
                if (actionInfo.Actions.Count > 1)
                {
                    throw ReportUtil.UpdateException(Model?.CommonProperties, "RE0173", ModelType.ToString().Replace("Model", ""), Name);
                }
                ReportActionInfoExp actionInfoExp = new ReportActionInfoExp();
                // The loop runs at most once because of the count check above, so the single
                // action fills the one result object.
                foreach (BoldReports.RDL.DOM.Action action in actionInfo.Actions)
                {
                    // GetExpressionKey returns null for a null value, so absent links stay null in
                    // the result.
                    actionInfoExp.BookmarkLink = GetExpressionKey(action.BookmarkLink);
                    actionInfoExp.Hyperlink = GetExpressionKey(action.Hyperlink);
                    if (action.Drillthrough != null)
                    {
                        actionInfoExp.ReportName = GetExpressionKey(action.Drillthrough.ReportName);
                        // The parameter list is created whenever a drillthrough exists, even when
                        // it has no parameters, so evaluation can loop over it safely.
                        actionInfoExp.Parameters = new List<ReportParameterExp>();
                        if (action.Drillthrough.Parameters != null)
                        {
                            foreach (Parameter parameter in action.Drillthrough.Parameters)
                            {
                                ReportParameterExp param = new ReportParameterExp();
                                param.Name = GetExpressionKey(parameter.Name);
                                param.Omit = GetExpressionKey(parameter.Omit);
                                param.Value = GetExpressionKey(parameter.Value);
                                actionInfoExp.Parameters.Add(param);
                            }
                        }
                    }
                    // Bookmark links and drillthroughs need on-demand processing; a hyperlink
                    // alone reports false.
                    this.Model.UpdateOnDemandProcessLimitation(action.BookmarkLink != null || action.Drillthrough != null);
                }
                return actionInfoExp;
            }
            return null;
        }

        /// <summary>
        /// Evaluates the keys produced by GetActionInfo into concrete values. It returns null when
        /// the input is null or when all three targets evaluate to empty, which callers can take as
        /// "no action".
        /// </summary>
        internal ReportActionInfoExpVal GetActionInfoVal(ReportActionInfoExp actionInfoExp)
        {
            if (actionInfoExp != null)
            {
                ReportActionInfoExpVal actionInfoEval = new ReportActionInfoExpVal();
                // Evaluation errors of type ReportException are collected in ExceptionDetails and
                // give null here instead of stopping the evaluation.
                actionInfoEval.BookmarkLink = GetEvalExpressionString(actionInfoExp.BookmarkLink);

                string hyperlink = GetEvalExpressionString(actionInfoExp.Hyperlink);
                // The hyperlink policy comes from the model's security options. Either part may be
                // missing, and then the hyperlink is used as evaluated.
                HyperlinkPolicy hyperPolicy = Model?.SecurityOptions?.HyperlinkPolicy;
                // Sanitising runs only for a non-empty hyperlink under a policy whose mode is not
                // Allow. In every other case the evaluated text passes through unchanged.
                if (!string.IsNullOrEmpty(hyperlink) && hyperPolicy != null && hyperPolicy.Mode != HyperlinkMode.Allow)
                {
                    actionInfoEval.Hyperlink = ReportUtil.HyperLinkSchemesSanitaization(hyperlink, hyperPolicy);
                }
                else
                {
                    actionInfoEval.Hyperlink = hyperlink;
                }

                actionInfoEval.ReportName = GetEvalExpressionString(actionInfoExp.ReportName);
                // This check happens before the parameters are evaluated, so parameter expressions
                // are never evaluated for an action that has no target.
                if (string.IsNullOrEmpty(actionInfoEval.BookmarkLink) && string.IsNullOrEmpty(actionInfoEval.Hyperlink) && string.IsNullOrEmpty(actionInfoEval.ReportName))
                {
                    return null;
                }
                // Parameters exist only for drillthrough actions; for other actions the evaluated
                // Parameters list stays null.
                if (actionInfoExp.Parameters != null)
                {
                    actionInfoEval.Parameters = new List<ReportParameterExpVal>();
                    foreach (ReportParameterExp param in actionInfoExp.Parameters)
                    {
                        ReportParameterExpVal parameter = new ReportParameterExpVal();
                        parameter.Name = GetEvalExpressionString(param.Name);
                        parameter.Omit = GetEvalExpressionString(param.Omit);
                        // Parameter values go through the expression engine's parameter evaluation
                        // rather than GetEvalExpressionString, so exceptions from it are not
                        // collected into ExceptionDetails here.
                        parameter.Value = this.Model.ExpressionEngine.GetParamExpressionString(param.Value);
                        actionInfoEval.Parameters.Add(parameter);
                    }
                }
                return actionInfoEval;
            }
            return null;
        }

        /// <summary>
        /// Builds border expression keys from an RDL style. The default border is filled first and
        /// every side starts from it. A non-empty styleKey forces every property to be looked up
        /// through EvaluateStylePropValue, even when the RDL style does not set it. Returns null
        /// for a null style.
        /// </summary>
        internal BorderExp GetBorderExp(Style style, string styleKey)
        {
            if (style != null)
            {
                BorderExp border = new BorderExp();
                // Stays null when there is neither a default border nor a style key, and then the
                // sides start empty in BorderExpr.
                BorderExpProperties defaultBorder = null;
                // The default section is built when the RDL defines a border or when a style key
                // may supply one.
                if (style.Border != null || !string.IsNullOrEmpty(styleKey))
                {
                    border.Default = new BorderExpProperties();
                    if ((style.Border != null && !string.IsNullOrEmpty(style.Border.Color)) || !string.IsNullOrEmpty(styleKey))
                    {
                        // EvaluateStylePropValue receives the RDL value, the style key and a
                        // CSS-like property name such as "border-color". Its result is then
                        // converted into an expression key.
                        border.Default.BorderBrush = GetExpressionKey(Model.EvaluateStylePropValue(style.Border != null ? style.Border.Color : null, styleKey, "border-color"));
                    }
                    if ((style.Border != null && !string.IsNullOrEmpty(style.Border.Style)) || !string.IsNullOrEmpty(styleKey))
                    {
                        border.Default.BorderStyle = GetExpressionKey(Model.EvaluateStylePropValue(style.Border != null ? style.Border.Style : null, styleKey, "border-style"));
                    }
                    if ((style.Border != null && style.Border.Width != null) || !string.IsNullOrEmpty(styleKey))
                    {
                        // ThicknessSize keeps the size object so EvaluateBorder can use its pixel
                        // value directly. Thickness keeps the key for the case where the width is
                        // an expression. Both come from the same style lookup.
                        border.Default.ThicknessSize = (Size)Model.EvaluateStylePropValue(style.Border != null && style.Border.Width != null ? style.Border.Width.size : null, styleKey, "border-width");
                        border.Default.Thickness = GetExpressionKey(Model.EvaluateStylePropValue(style.Border != null && style.Border.Width != null ? style.Border.Width.size : null, styleKey, "border-width"));
                    }
                    // The sides inherit from a clone of the default, not from the default object
                    // itself, so setting a side property does not change border.Default.
                    defaultBorder = border.Default.Clone() as BorderExpProperties;
                }
                // Each side is built the same way, with property names prefixed by the side, for
                // example "border-bottom". The side result can be null when it has no brush, style
                // or thickness key.
                if (style.BottomBorder != null || !string.IsNullOrEmpty(styleKey))
                {
                    border.BottomBorder = new BorderExpProperties();
                    border.BottomBorder = BorderExpr(style.BottomBorder, defaultBorder, styleKey, "border-bottom");
                }
                if (style.TopBorder != null || !string.IsNullOrEmpty(styleKey))
                {
                    border.TopBorder = new BorderExpProperties();
                    border.TopBorder = BorderExpr(style.TopBorder, defaultBorder, styleKey, "border-top");
                }
                if (style.LeftBorder != null || !string.IsNullOrEmpty(styleKey))
                {
                    border.LeftBorder = new BorderExpProperties();
                    border.LeftBorder = BorderExpr(style.LeftBorder, defaultBorder, styleKey, "border-left");
                }
                if (style.RightBorder != null || !string.IsNullOrEmpty(styleKey))
                {
                    border.RightBorder = new BorderExpProperties();
                    border.RightBorder = BorderExpr(style.RightBorder, defaultBorder, styleKey, "border-right");
                }
                return border;
            }
            return null;
        }

        /// <summary>
        /// Turns one set of border keys into values. BorderStyle is mapped to the BorderStyles
        /// enum, and Thickness becomes a float taken from the size's pixel value, or from the
        /// evaluated expression when the size is an expression.
        /// </summary>
        private BorderExpvalProperties EvaluateBorder(BorderExpProperties borderExp)
        {
            BorderExpvalProperties borderExpval = new BorderExpvalProperties();
            if (borderExp.BorderBrush != null)
            {
                borderExpval.BorderBrush = GetEvalExpressionString(borderExp.BorderBrush);
            }
            if (borderExp.BorderStyle != null)
            {
                borderExpval.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(borderExp.BorderStyle));
            }
            // Without a ThicknessSize the thickness keeps its default value.
            if (borderExp.ThicknessSize != null)
            {
                borderExpval.Thickness = borderExp.ThicknessSize.PixelValue;
                // For expression widths the evaluated string is parsed again as a Size, so a value
                // such as "2pt" is converted through Size's FloatValue.
                if (borderExp.ThicknessSize.IsExpression)
                {
                    borderExpval.Thickness = new Size(GetEvalExpressionString(borderExp.Thickness)).FloatValue;
                }
            }
            return borderExpval;
        }

        /// <summary>
        /// Evaluates each border section that exists. Missing sections stay null so renderers can
        /// tell "not set" apart from "set to none".
        /// </summary>
        internal BorderExpval GetBorderEval(BorderExp borderExp)
        {
            if (borderExp == null) return null;
            BorderExpval borderEval = new BorderExpval();
            if (borderExp.Default != null)
            {
                // The new object is replaced at once by EvaluateBorder's result, so only that
                // result is kept.
                borderEval.Default = new BorderExpvalProperties();
                borderEval.Default = this.EvaluateBorder(borderExp.Default);
            }
            if (borderExp.TopBorder != null)
            {
                borderEval.TopBorder = new BorderExpvalProperties();
                borderEval.TopBorder = this.EvaluateBorder(borderExp.TopBorder);
            }
            if (borderExp.RightBorder != null)
            {
                borderEval.RightBorder = new BorderExpvalProperties();
                borderEval.RightBorder = this.EvaluateBorder(borderExp.RightBorder);
            }
            if (borderExp.BottomBorder != null)
            {
                borderEval.BottomBorder = new BorderExpvalProperties();
                borderEval.BottomBorder = this.EvaluateBorder(borderExp.BottomBorder);
            }
            if (borderExp.LeftBorder != null)
            {
                borderEval.LeftBorder = new BorderExpvalProperties();
                borderEval.LeftBorder = this.EvaluateBorder(borderExp.LeftBorder);
            }
            return borderEval;
        }

        /// <summary>
        /// Builds one side's border keys. It copies the default border's keys first and then
        /// overrides each property the side or the style key supplies.
        /// </summary>
        private BorderExpProperties BorderExpr(SideBorder border, BorderExpProperties defaultBorder, string styleKey, string borderKey)
        {
            BorderExpProperties properties = new BorderExpProperties();
            // Inheritance from the default means a side without its own color still carries the
            // default color key.
            if (defaultBorder != null)
            {
                properties.BorderBrush = defaultBorder.BorderBrush;
                properties.BorderStyle = defaultBorder.BorderStyle;
                properties.Thickness = defaultBorder.Thickness;
                properties.ThicknessSize = defaultBorder.ThicknessSize;
            }

            // The property name is the side prefix plus the suffix; for example, "border-top" with
            // "-color" gives "border-top-color".
            if ((border != null && !string.IsNullOrEmpty(border.Color)) || !string.IsNullOrEmpty(styleKey))
            {
                properties.BorderBrush = GetExpressionKey(Model.EvaluateStylePropValue(border != null ? border.Color : null, styleKey, borderKey + "-color"));
            }
            if ((border != null && !string.IsNullOrEmpty(border.Style)) || !string.IsNullOrEmpty(styleKey))
            {
                properties.BorderStyle = GetExpressionKey(Model.EvaluateStylePropValue(border != null ? border.Style : null, styleKey, borderKey + "-style"));
            }
            if ((border != null && border.Width != null) || !string.IsNullOrEmpty(styleKey))
            {
                // As for the default border, both the size object and its expression key are kept
                // so that constant and expression widths can be evaluated later.
                properties.ThicknessSize = (Size)Model.EvaluateStylePropValue(border != null && border.Width != null ? border.Width.size : null, styleKey, borderKey + "-width");
                properties.Thickness = GetExpressionKey(Model.EvaluateStylePropValue(border != null && border.Width != null ? border.Width.size : null, styleKey, borderKey + "-width"));
            }
            // The side is returned only when it has at least one brush, style or thickness key. A
            // side with only a ThicknessSize and no Thickness key gives null.
            return (!string.IsNullOrEmpty(properties.BorderBrush) || !string.IsNullOrEmpty(properties.BorderStyle) || !string.IsNullOrEmpty(properties.Thickness)) ? properties : null;
        }

        /// <summary>
        /// Merges every collected detail into one ErrorInformation whose main message comes from
        /// the given error code and this item's name. It then raises the model's exception event
        /// and stores the result. With no collected details nothing changes.
        /// </summary>
        internal void SetErrorInformation(string code)
        {
            // Calling this with an empty or null list leaves any earlier ErrorInformation as it
            // is.
            if (ExceptionDetails != null && ExceptionDetails.Count > 0)
            {
                ErrorInformation info = new ErrorInformation();
                var mainExp = ReportUtil.UpdateException(Model?.CommonProperties, code, null, Name);
                info.Message = mainExp.Message;
                info.Detail = "";
                // The combined detail is built in collection order; each detail's message is
                // followed by its own detail text when it has one.
                for (int i = 0; i < ExceptionDetails.Count; i++)
                {
                    var ex = ExceptionDetails[i];
                    // Headers appear only when there are several details. A single detail is
                    // written plainly. With two, the text reads "Error #0" header, first message,
                    // a blank line, then "Error #1" header and the second message.
                    if (i != 0 || ExceptionDetails.Count > 1)
                    {
                        if (i != 0)
                        {
                            // Two newlines put a blank line between consecutive error blocks; the
                            // first block does not get them.
                            info.Detail = info.Detail + System.Environment.NewLine + System.Environment.NewLine;
                        }
                        info.Detail = info.Detail + "----------------------------- Error #" + i + " -----------------------------" + System.Environment.NewLine + System.Environment.NewLine;
                    }
                    info.Detail += ex.Message;
                    if (!string.IsNullOrEmpty(ex.Detail))
                    {
                        info.Detail = info.Detail + Environment.NewLine + ex.Detail;
                    }
                }
                // The merged info is raised once and stored, replacing any earlier
                // ErrorInformation.
                info.Handled = Model.RaiseReportExceptionEvent(info.Code, info.Message, null, info.Detail, ReportUtil.MethodName, ReportUtil.ClassName);
                ErrorInformation = info;
            }
        }

        /// <summary>
        /// Gets the expression keys of the given custom properties
        /// </summary>
        public CustomPropertiesExp GetCustomPropertiesExp(CustomProperties customProperties)
        {
            // Returns null for a null or empty collection, so callers handle "no custom
            // properties" the same way in both cases.
            if (customProperties != null && customProperties.Count > 0)
            {
                CustomPropertiesExp propertiesExp = new CustomPropertiesExp();
                foreach (CustomProperty property in customProperties)
                {
                    // Both the name and the value go through GetExpressionKey, so either can be an
                    // expression evaluated later by GetCustomPropertiesEval.
                    propertiesExp.Add(new CustomPropertyExp() { Name = GetExpressionKey(property.Name), Value = GetExpressionKey(property.Value) });
                }
                return propertiesExp;
            }
            return null;
        }

        /// <summary>
        /// Evaluates the given custom property expressions
        /// </summary>
        public CustomPropertiesExpVal GetCustomPropertiesEval(CustomPropertiesExp propertiesExp)
        {
            // Evaluates each key pair produced by GetCustomPropertiesExp, in order. A failing
            // ReportException leaves that name or value null and is collected in ExceptionDetails.
            if (propertiesExp != null && propertiesExp.Count > 0)
            {
                CustomPropertiesExpVal propertiesEval = new CustomPropertiesExpVal();
                foreach (CustomPropertyExp property in propertiesExp)
                {
                    propertiesEval.Add(new CustomPropertyExpVal() { Name = GetEvalExpressionString(property.Name), Value = GetEvalExpressionString(property.Value) });
                }
                return propertiesEval;
            }
            return null;
        }

        /// <summary>
        /// Gets the custom property which matches the given name
        /// </summary>
        public bool GetCustomPropertyObject(string propertyName, CustomPropertiesExpVal customProperties, out CustomPropertyExpVal customPropertyValue)
        {
            // The method returns true whenever the collection has entries, even when no name
            // matched; in that case the out value is null. It returns false only for a null or
            // empty collection.
            if (customProperties != null && customProperties.Count > 0)
            {
                // Each stored name is upper-cased and compared with propertyName exactly as
                // passed. A match therefore needs an upper-case propertyName, for example "COLOR"
                // and not "Color". The first match wins.
                customPropertyValue = customProperties.Where(property => { return property.Name.ToUpper() == propertyName; }).FirstOrDefault();
                return true;
            }
            customPropertyValue = null;
            return false;
        }

        /// <summary>
        /// Adds the document map information of the report item to the report model
        /// </summary>
        public virtual void UpdateDocumentMapModel()
        {
            // The root document map node is created on first use and shared by every item of the
            // model.
            if (Model.DocumentMapNode == null)
            {
                Model.DocumentMapNode = new DocumentMapNode();
            }
            // Each call builds a fresh node that carries this item's label, type and a reference
            // back to the item.
            DocumentMapInfo node = new DocumentMapInfo();
            node.Lable = DocumentMapLabel;
            node.ModelType = ModelType;
            node.ReportItem = this;
            // Tablix children repeat per group instance, so each gets a unique name prefixed
            // "DataVisualEval_Group" plus the item name. The name is also stored in ItemName so
            // later lookups can match the node.
            if (IsTablixChild)
            {
                ItemName = node.ItemName = ReportUtil.GetUniqueItemName("DataVisualEval_Group" + Name);
            }
            else
            {
                node.ItemName = Name;
            }
            this.DocumentMapInfo = node;
            // A node is placed under the nearest ancestor container that has document map info,
            // which makes the map follow the container nesting.
            DocumentMapInfo containerInfo = IsContainerHasDocumentMap(this);
            if (containerInfo != null)
            {
                if (containerInfo.Node == null)
                {
                    containerInfo.Node = new DocumentMapNode();
                }
                // Nodes without a label or with an ItemName already present are skipped, so
                // repeated calls do not add duplicates.
                if (!containerInfo.Node.NodeInfo.Any(docNode => { return docNode.ItemName == node.ItemName; }) && !string.IsNullOrEmpty(node.Lable))
                {
                    containerInfo.Node.NodeInfo.Add(node);
                }
            }
            else if (!Model.DocumentMapNode.NodeInfo.Any(docNode => { return docNode.ItemName == node.ItemName; }) && !string.IsNullOrEmpty(node.Lable) && !IsTablixChild)
            {
                // Without a container node the item goes to the root, but only when it is not a
                // tablix child. Tablix children without a mapped container are kept on the item
                // only.
                Model.DocumentMapNode.NodeInfo.Add(node);
            }
        }

        /// <summary>
        /// Walks up ContainerModel recursively and returns the first container's DocumentMapInfo,
        /// or null when no container in the chain has one.
        /// </summary>
        private DocumentMapInfo IsContainerHasDocumentMap(ReportItemModeler itemModel)
        {
            DocumentMapInfo info = null;
            if (itemModel.ContainerModel != null)
            {
                if (itemModel.ContainerModel.DocumentMapInfo != null)
                {
                    info = itemModel.ContainerModel.DocumentMapInfo;
                }
                else
                {
                    info = IsContainerHasDocumentMap(itemModel.ContainerModel as ReportItemModeler);
                }
            }
            return info;
        }

        /// <summary>
        /// Adds the bookmark information of the report item to the report model
        /// </summary>
        public virtual void UpdateBookmarkModel()
        {
            // Registers the bookmark once; when the same bookmark name is already registered the
            // first item keeps it. Nothing happens when the model keeps no bookmark dictionary.
            if (!string.IsNullOrEmpty(Bookmark) && Model.BookmarkInfos != null && !Model.BookmarkInfos.ContainsKey(Bookmark))
            {
                // The page number and position are filled in later by UpdateReportNavigationInfo.
                Model.BookmarkInfos.Add(Bookmark, new BookmarkInfo() { ItemName = Name, Bookmark = Bookmark, IsTablixChild = IsTablixChild });
            }
        }

        /// <summary>
        /// Gets a value indicating the contains svg image or not
        /// </summary>
        public virtual bool HasSvgImage()
        {
            // The base item reports no SVG image; EvaluateReportItemsModels uses this together
            // with HasVisualization.
            return false;
        }

        /// <summary>
        /// Update actual size of report items
        /// </summary>
        public virtual bool UpdateSize()
        {
            // A visible item takes its design size as its actual size. A hidden item collapses to
            // zero.
            if (!this.IsItemHidden())
            {
                this.ActualHeight = this.Height;
                this.ActualWidth = this.Width;
                // Returns true when the item has an error or is hidden, and false for a visible
                // item without an error.
                if (this.HasError())
                {
                    return true;
                }
            }
            else
            {
                // Hidden items occupy no space, so both actual dimensions are zero.
                this.ActualHeight = 0;
                this.ActualWidth = 0;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Validate the scope of the Restrict Toggle Reference
        /// </summary>
        public void ValidateToggleScope()
        {
            // Records the class and method name with ReportUtil before checking, then throws
            // RE0167 when this item or its toggle item is one of the page header or footer items.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ReportItemModeler", "ValidateToggleScope");
            // The check runs for both the header and the footer; each side is skipped when the
            // model has no such collection.
            if ((this.Model.HeaderReportItems != null && this.Model.HeaderReportItems.Where(item => { return string.Equals(this.Name, item.Name) || string.Equals(this.ToggleItem, item.Name); }).Count() > 0) ||
                 (this.Model.FooterReportItems != null && this.Model.FooterReportItems.Where(item => { return string.Equals(this.Name, item.Name) || string.Equals(this.ToggleItem, item.Name); }).Count() > 0))
            {
                throw ReportUtil.UpdateException(Model?.CommonProperties, "RE0167", "grouping", "Name", null, this.ToggleItem);
            }
        }

        /// <summary>
        /// Update page breaking information of report items
        /// </summary>
        public virtual bool UpdatePageBreak(PageBreakInfo breakInfo, bool isWidthCall, double start, ReportItemViewMode layoutMode)
        {
            // A break cached by an earlier call is reused only when it was computed for the same
            // direction (width or height); the cached HasBreak and Value are copied into the
            // caller's object.
            if (this.BreakInfo != null && this.BreakInfo.IsWidthInfo == isWidthCall)
            {
                breakInfo.HasBreak = this.BreakInfo.HasBreak;
                breakInfo.Value = this.BreakInfo.Value;
                return true;
            }
            else
            {
                // The result starts as no break and zero extent, which is what hidden items and
                // items in hidden containers return.
                breakInfo.Value = 0;
                breakInfo.HasBreak = false;
                // Only a visible item inside visible containers reports its actual size as the
                // extent.
                if (!this.Hidden && !this.GetContainerHidden())
                {
                    if (isWidthCall)
                        breakInfo.Value = this.ActualWidth;
                    else
                        breakInfo.Value = this.ActualHeight;
                    // For an item in error the design size replaces the actual size, and the
                    // method returns at once without caching.
                    if (this.HasError())
                    {
                        if (isWidthCall)
                            breakInfo.Value = this.Width;
                        else
                            breakInfo.Value = this.Height;
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            // Caching applies only to direct tablix children (not inner children) that are not
            // subreport, line, image or text box models. Other items recompute every time.
            if (this.ModelType != ModelType.SubReportModel && this.ModelType != Internal.ModelType.LineModel
                && this.ModelType != Internal.ModelType.ImageModel && this.ModelType != Internal.ModelType.TextBoxModel
                  && this.IsTablixChild &&
                !this.IsTablixInnerChild)
            {
                this.BreakInfo = breakInfo;
                BreakInfo.IsWidthInfo = isWidthCall;
            }
            // Containers and tablixes return false and every other item returns true.
            return (this is ContainerItemModel || this is TablixModel) ? false : true;
        }

        /// <summary>
        /// Update report item location information to evaluation items
        /// </summary>
        public virtual ReportItemEvaluationItems GetReportItemEvaluationItems()
        {
            // With page splitting disabled, a line that is a direct tablix child gets no snapshot;
            // SetEvalItems treats the resulting null as nothing to restore.
            if (this.Model.DisablePageSplitting && this.IsTablixChild && !this.IsTablixInnerChild && this is LineModel)
            {
                return null;
            }
            // The snapshot is filled through the virtual GetEvalItems, so derived models can add
            // their own state.
            ReportItemEvaluationItems evalItems = new ReportItemEvaluationItems();
            this.GetEvalItems(evalItems);
            return evalItems;
        }

        /// <summary>
        /// Moves the evaluated information of the report item and its children to the given evaluation items
        /// </summary>
        /// <param name="item">Evaluation items to be updated.</param>
        public virtual void GetEvalItems(ReportItemEvaluationItems item)
        {
            // A null target clears the item's per-evaluation state without saving it anywhere.
            if (item == null)
            {
                BreakInfo = null;
                PageModelFactory = null;
                ExceptionDetails = null;
                ErrorInformation = null;
                FlowLayoutInfo = null;
                PageInfo = null;
                PrintPageInfo = null;
                Bookmark = null;
                ItemName = null;
                EvaluationItems = null;
                return;
            }
            // Copies layout, toggle, navigation and error state into the snapshot before the
            // item's own copy is cleared below.
            item.Hidden = this.Hidden;
            item.Width = this.Width;
            item.Height = this.Height;
            item.ItemName = this.ItemName;
            item.ActualHeight = this.ActualHeight;
            item.ActualWidth = this.ActualWidth;
            item.Top = this.Top;
            item.Left = this.Left;
            item.IsToggle = this.IsToggle;
            item.Bookmark = this.Bookmark;
            item.DocumentMapInfo = this.DocumentMapInfo;
            item.ErrorInformation = this.ErrorInformation;
            item.ExceptionDetails = this.ExceptionDetails;
            item.IsEvaluateCompleted = this.IsEvaluateCompleted;
            item.IsUpdateSizeCompleted = this.IsUpdateSizeCompleted;
            // For a hidden item the break info and page factory are dropped before copying, so the
            // snapshot carries null for both.
            if (this.Hidden)
            {
                BreakInfo = null;
                PageModelFactory = null;
            }
            // Layout objects move into the snapshot; the fields here are cleared right after, so
            // the snapshot becomes their only holder.
            item.PageModelFactory = this.PageModelFactory;
            item.FlowLayoutInfo = this.FlowLayoutInfo;
            item.PageInfo = this.PageInfo;
            item.PrintPageInfo = this.PrintPageInfo;
            item.BreakInfo = this.BreakInfo;
            // Clearing after the copy leaves the model ready for its next evaluation pass.
            ExceptionDetails = null;
            ErrorInformation = null;
            FlowLayoutInfo = null;
            PageInfo = null;
            PrintPageInfo = null;
            BreakInfo = null;
            PageModelFactory = null;
            Bookmark = null;
            ItemName = null;
            // A hidden item's snapshot stops here, without page numbers or children. Hidden is
            // reset to false so the next evaluation starts visible; SetEvalItems restores the
            // stored value.
            if (this.Hidden)
            {
                this.Hidden = false;
                return;
            }
            // Page numbers and column count are saved only for visible items, matching where
            // SetEvalItems stops for hidden ones.
            item.LayoutPageTopNumber = this.LayoutPageTopNumber;
            item.LayoutPageLeftNumber = this.LayoutPageLeftNumber;
            item.PrintPageColumnCount = this.PrintPageColumnCount;
            // Clearing first means a reused snapshot object carries only this pass's children.
            item.EvalItems.Clear();
            if (this.ReportItemModelers != null)
            {
                // Only direct children are snapshotted, keyed by name. Deeper descendants in the
                // same flat collection are captured through their own container's snapshot.
                foreach (var childModel in this.ReportItemModelers.Where(itemModel => { return itemModel.ContainerModel == this; }))
                {
                    item.EvalItems.Add(childModel.Name, childModel.GetReportItemEvaluationItems());
                }
            }
            // Drops the link to any restored snapshot, since the state now lives in the new one.
            EvaluationItems = null;
        }

        /// <summary>
        /// Restores the evaluated information of the report item and its children from the given evaluation items
        /// </summary>
        /// <param name="item">Evaluation items to be restored.</param>
        public virtual void SetEvalItems(ReportItemEvaluationItems item)
        {
            // Restores what GetEvalItems saved. Null, as produced for skipped line models, leaves
            // the item unchanged.
            if (item == null)
            {
                return;
            }
            this.Hidden = item.Hidden;
            this.Width = item.Width;
            this.Height = item.Height;
            this.ItemName = item.ItemName;
            this.ActualHeight = item.ActualHeight;
            this.ActualWidth = item.ActualWidth;
            this.PageModelFactory = item.PageModelFactory;
            this.Top = item.Top;
            this.Left = item.Left;
            this.FlowLayoutInfo = item.FlowLayoutInfo;
            this.PageInfo = item.PageInfo;
            this.PrintPageInfo = item.PrintPageInfo;
            this.BreakInfo = item.BreakInfo;
            this.IsToggle = item.IsToggle;
            this.Bookmark = item.Bookmark;
            this.DocumentMapInfo = item.DocumentMapInfo;
            this.ErrorInformation = item.ErrorInformation;
            this.ExceptionDetails = item.ExceptionDetails;
            // Hidden items were saved without page numbers or children, so the restore stops at
            // the same point.
            if (this.Hidden)
            {
                return;
            }
            this.LayoutPageTopNumber = item.LayoutPageTopNumber;
            this.LayoutPageLeftNumber = item.LayoutPageLeftNumber;
            this.PrintPageColumnCount = item.PrintPageColumnCount;
            if (this.ReportItemModelers != null)
            {
                // Each direct child looks up its snapshot by its Name, the key GetEvalItems used
                // when saving.
                foreach (var childModel in this.ReportItemModelers.Where(itemModel => { return itemModel.ContainerModel == this; }))
                {
                    childModel.SetEvalItems(item.EvalItems[childModel.Name]);
                }
            }
            // Keeps the snapshot it was restored from as EvaluationItems.
            EvaluationItems = item;
        }


        #region InteractiveSortFilter

        /// <summary>
        /// Update scope sorting and filter
        /// </summary>
        public void UpdateScopeSortFilter(BaseGroupInfo info, GroupingHelper helper, BaseGroupInfo itemGroupInfo, GroupValueInfo parentValueInfo)
        {
            // When no helper is given, the group info's own helper is used. With neither, only the
            // group-with-parent-value branch at the end can run.
            if (helper == null)
            {
                helper = info.GroupHelper;
            }
            if (helper != null)
            {
                // The flag marks a column-side group (not IsRow) whose helper is the item's own
                // group helper. Its values are then filtered and sorted like a group's, but no
                // aggregates are recomputed for them.
                bool isDefaultRow = false;
                if (!info.IsRow && itemGroupInfo != null && helper == itemGroupInfo.GroupHelper)
                {
                    isDefaultRow = true;
                }
                // Groups and the default row share one path: compute aggregates per value, recurse
                // into nested groups, then filter and sort this helper's values.
                if (info.Type == GroupType.Group || isDefaultRow)
                {
                    // The item's own helper with no values gets a single placeholder value with
                    // Index -1 so the loop below still runs once. Any other helper without values
                    // has nothing to process.
                    if (helper.Values == null && itemGroupInfo != null && helper == itemGroupInfo.GroupHelper)
                    {
                        helper.Values = new List<GroupValueInfo>();
                        helper.Values.Add(new GroupValueInfo() { Index = -1 });
                    }
                    else if (helper.Values == null)
                        return;

                    // Each group value is handled in its own data context; the expression engine's
                    // data is switched to that value's rows before anything is evaluated.
                    foreach (var parentValue in helper.Values)
                    {
                        Model.ExpressionEngine.Data = parentValue.DataSources;
                        if (!isDefaultRow)
                        {
                            #region Update Aggregates
                            // Aggregates are rebuilt from two sources: summaries already collected
                            // for this value, and the scope fields evaluated now against its rows.
                            List<ReportFieldValue> aggregateValues = new List<ReportFieldValue>();
                            if (parentValue.SummaryFieldValues != null)
                            {
                                foreach (ReportingEngineFieldValue field in parentValue.SummaryFieldValues)
                                {
                                    // Each stored summary's result is added to the engine as a
                                    // field value so that the scope field expressions below can
                                    // refer to it.
                                    var evalResult = field.Summary.GetResult();
                                    ReportFieldValue fieldValue = new ReportFieldValue();
                                    fieldValue.Field = field.Field;
                                    fieldValue.Value = evalResult;
                                    aggregateValues.Add(fieldValue);
                                    Model.ExpressionEngine.AddFieldValue(field.Field.Name, evalResult);
                                }
                            }
                            // Each scope field gets a new summary instance, so results from
                            // earlier group values do not carry over.
                            var summaryFields = new List<ReportingEngineFieldValue>();
                            foreach (DataField field in info.ScopeFields)
                            {
                                summaryFields.Add(new ReportingEngineFieldValue() { Field = field, Summary = field.GetSummaryInstance() });
                            }
                            foreach (ReportingEngineFieldValue summaryField in summaryFields)
                            {
                                // The field expression is evaluated against the current value's
                                // rows and combined into its summary, and the result is also
                                // exposed to later fields through AddFieldValue.
                                var evalResult = Model.GetEvalExpression(summaryField.Field.Expression);
                                ReportFieldValue fieldValue = new ReportFieldValue();
                                fieldValue.Field = summaryField.Field;
                                fieldValue.Value = evalResult;
                                aggregateValues.Add(fieldValue);
                                summaryField.Summary.Combine(evalResult);
                                Model.ExpressionEngine.AddFieldValue(summaryField.Field.Name, evalResult);
                            }
                            // Temporary field values are reset once all fields are computed. The
                            // results are kept on the group value as FieldValues, and
                            // SummaryFieldValues is cleared so they are not computed twice.
                            Model.ExpressionEngine.ResetFieldValue();
                            parentValue.SummaryFieldValues = null;
                            parentValue.FieldValues = aggregateValues;
                            #endregion
                        }
                        if (parentValue.FieldValues != null && parentValue.FieldValues.Count > 0)
                        {
                            // The value's aggregates are pushed before the recursion and removed
                            // after it, so nested groups evaluate their filters and sorts within
                            // this parent's aggregates.
                            Model.ExpressionEngine.AddAggregationFieldValue(parentValue.FieldValues);
                        }
                        if (info != null && info.BasicGroups.Count > 0)
                        {
                            foreach (BaseGroupInfo basicGroup in info.BasicGroups)
                            {
                                // Non-group children such as detail or default-row scopes use the
                                // helper stored on this value for that child. Nested groups
                                // receive this value as their parent.
                                if (basicGroup.Type != GroupType.Group)
                                {
                                    UpdateScopeSortFilter(basicGroup, parentValue.GetGroupHelper(basicGroup), null, null);
                                }
                                else
                                {
                                    UpdateScopeSortFilter(basicGroup, null, null, parentValue);
                                }
                            }
                        }

                        if (parentValue.FieldValues != null && parentValue.FieldValues.Count > 0)
                        {
                            Model.ExpressionEngine.RemoveAggregateFiledValume(parentValue.FieldValues);
                        }
                    }
                    // Filtering runs after all values have their aggregates, so group filters can
                    // use them. It also runs before sorting, so only the kept values are sorted.
                    if (info.Filters != null && info.Filters.Count > 0)
                    {
                        List<GroupValueInfo> newValues = new List<GroupValueInfo>();
                        foreach (var item in Model.ProcessedData.FilterItemSoruce(helper.Values, info.Filters))
                        {
                            newValues.Add(item as GroupValueInfo);
                        }
                        helper.Values = newValues;
                    }
                    List<SortExpression> sortExpressions = null;
                    // An active interactive sort, chosen by UserSortName, replaces the group's
                    // design-time sort expressions.
                    if (info.UserSortName != null)
                    {
                        sortExpressions = info.UserSortExpressions[info.UserSortName];
                    }
                    else
                    {
                        sortExpressions = info.SortExpressions;
                    }
                    // The helper's value list is replaced by a new sorted list; the old list is
                    // cleared first.
                    if (sortExpressions != null && sortExpressions.Count > 0)
                    {
                        List<GroupValueInfo> newValues = new List<GroupValueInfo>();
                        foreach (var item in Model.ProcessedData.SortItemSource(helper.Values, sortExpressions))
                        {
                            newValues.Add(item as GroupValueInfo);
                        }
                        // Clearing the old list affects that list object only; the sorted values
                        // are already in newValues.
                        if (helper.Values != null)
                        {
                            helper.Values.Clear();
                            helper.Values = null;
                        }
                        helper.Values = newValues;
                    }
                }
                else if (info.Type == GroupType.Detail)
                {
                    // Detail scopes work on the rows of their first value only; a helper without
                    // values has nothing to filter or sort.
                    if (helper.Values == null)
                        return;
                    // The first value holds the detail rows, so filter and sort replace its
                    // DataSources list.
                    var item = helper.Values.First(); ;
                    // Detail filters run before sorting, as for groups, so sorting sees only the
                    // rows that remain.
                    if (info.Filters != null && info.Filters.Count > 0)
                    {
                        List<object> objects = new List<object>();

                        foreach (var val in Model.ProcessedData.FilterItemSoruce(item.DataSources, info.Filters))
                        {
                            objects.Add(val);
                        }
                        if (item.DataSources != null)
                        {
                            item.DataSources.Clear();
                            item.DataSources = null;
                        }
                        item.DataSources = objects;
                    }
                    List<SortExpression> sortExpressions = null;
                    if (info.UserSortName != null)
                    {
                        sortExpressions = info.UserSortExpressions[info.UserSortName];
                    }
                    else
                    {
                        sortExpressions = info.SortExpressions;
                    }
                    // The same rule picks the sort: the interactive sort when UserSortName is set,
                    // otherwise the design sort.
                    if (sortExpressions != null && sortExpressions.Count > 0)
                    {
                        List<object> objects = new List<object>();
                        foreach (var val in Model.ProcessedData.SortItemSource(item.DataSources, sortExpressions))
                        {
                            objects.Add(val);
                        }
                        if (item.DataSources != null)
                        {
                            item.DataSources.Clear();
                            item.DataSources = null;
                        }
                        item.DataSources = objects;
                    }
                }
                else if (info != null && info.BasicGroups.Count > 0)
                {
                    // Any other scope type is passed through to its nested groups. Non-group
                    // children use the helper from the parent value when one is given, otherwise
                    // the current helper.
                    foreach (BaseGroupInfo basicGroup in info.BasicGroups)
                    {
                        GroupingHelper newHelper = helper;
                        if (parentValueInfo != null && basicGroup.Type != GroupType.Group)
                        {
                            newHelper = parentValueInfo.GetGroupHelper(basicGroup);
                        }
                        if (basicGroup.Type != GroupType.Group)
                        {
                            UpdateScopeSortFilter(basicGroup, newHelper, itemGroupInfo, parentValueInfo);
                        }
                        else
                        {
                            UpdateScopeSortFilter(basicGroup, null, null, parentValueInfo);
                        }
                    }
                }
            }
            else if (parentValueInfo != null && info.Type == GroupType.Group)
            {
                // With no helper but a parent value, a group still forwards the parent value to
                // its nested groups so that they can find their own helpers.
                foreach (BaseGroupInfo basicGroup in info.BasicGroups)
                {
                    GroupingHelper newHelper = helper;
                    if (parentValueInfo != null && basicGroup.Type != GroupType.Group)
                    {
                        newHelper = parentValueInfo.GetGroupHelper(basicGroup);
                    }
                    if (basicGroup.Type != GroupType.Group)
                    {
                        UpdateScopeSortFilter(basicGroup, newHelper, itemGroupInfo, parentValueInfo);
                    }
                    else
                    {
                        UpdateScopeSortFilter(basicGroup, null, null, parentValueInfo);
                    }
                }
            }
        }

        #endregion InteractiveSortFilter

        /// <summary>
        /// Update size of report items 
        /// </summary>
        public virtual bool UpdateSizeAsync(int startIndex, int endIndex)
        {
            // The base model has nothing to size per index range and reports the work as done.
            return true;
        }

        /// <summary>
        /// Get margin information of report item to place it in rendering container
        /// </summary>
        public virtual ReportItemLocationInfo GetMargin(int page, ReportItemViewMode viewMode)
        {
            // Starts from a zero location. Offsets are filled from the layout info for the view
            // mode, and the size from per-page info, layout info or the design size, in that
            // order.
            ReportItemLocationInfo location = new ReportItemLocationInfo(0);
            LayoutReportItemModel locationInfo = null;

            // Print uses PrintPageInfo, Normal uses PageInfo and Flow uses FlowLayoutInfo; any
            // other mode leaves locationInfo null.
            if (viewMode == ReportItemViewMode.Print)
                locationInfo = this.PrintPageInfo;
            else if (viewMode == ReportItemViewMode.Normal)
                locationInfo = this.PageInfo;
            else if (viewMode == ReportItemViewMode.Flow)
                locationInfo = this.FlowLayoutInfo;

            // Direct tablix children get no offset because their placement comes from the tablix
            // cell; inner tablix children and non-tablix items are offset.
            if ((!this.IsTablixChild || (this.IsTablixChild && this.IsTablixInnerChild)))
            {
                if (viewMode == ReportItemViewMode.Print)
                {
                    if (this.ModelType == ModelType.ReportModel || this.ModelType == ModelType.RectangleModel || this.ModelType == ModelType.SubReportModel
                        || this.ModelType == ModelType.TextBoxModel || this.ModelType == ModelType.ImageModel ||
                        this.ModelType == ModelType.CustomReportItemModel)
                    {
                        // With print columns the pages form a grid with PrintPageColumnCount
                        // columns. Only pages in the first column get the left offset, and only
                        // pages in the first row get the top offset.
                        if (this.PrintPageColumnCount != 0)
                        {
                            // Example with 3 columns: pages 0, 3 and 6 keep ActualLeft while pages
                            // 1, 2, 4 and 5 get 0. Pages 0, 1 and 2 keep ActualTop and page 3 and
                            // later get 0.
                            location.Left = (page % this.PrintPageColumnCount) == 0 ? locationInfo.ActualLeft : 0;
                            location.Top = page < this.PrintPageColumnCount ? locationInfo.ActualTop : 0;
                        }
                        else
                        {
                            location.Left = locationInfo.ActualLeft;
                            location.Top = locationInfo.ActualTop;
                        }
                    }
                    else
                    {
                        location.Left = locationInfo.ActualLeft;
                        location.Top = locationInfo.ActualTop;
                    }
                }
                else if (viewMode == ReportItemViewMode.Normal)
                {
                    location.Left = locationInfo.ActualLeft;
                    // In page view only the first page keeps the top offset; on later pages the
                    // item continues from the top edge.
                    location.Top = page == 0 ? locationInfo.ActualTop : 0;
                }
                else if (viewMode == ReportItemViewMode.Flow)
                {
                    // In flow view offsets are applied only when flow layout info exists;
                    // otherwise the item sits at zero.
                    if (this.FlowLayoutInfo != null)
                    {
                        location.Left = locationInfo.ActualLeft;
                        location.Top = page == 0 ? locationInfo.ActualTop : 0;
                    }
                }
            }
            // Derived models that track per-page sizes return them here. The base returns null,
            // which falls through to the layout info or the design size.
            List<ReportPageInfo> pageInfoCol = GetPageInfo(viewMode);
            if (pageInfoCol != null)
            {
                // The per-page entry is read by the given page index; a null entry leaves the size
                // at zero.
                if (pageInfoCol[page] != null)
                {
                    location.Height = pageInfoCol[page].Height;
                    location.Width = pageInfoCol[page].Width;
                }
            }
            else if (locationInfo != null)
            {
                if (viewMode == ReportItemViewMode.Flow)
                {
                    location.Height = locationInfo.ActualHeight;
                    location.Width = locationInfo.ActualWidth;
                }
                else if (viewMode == ReportItemViewMode.Normal)
                {
                    location.Height = locationInfo.ActualHeight;
                    location.Width = locationInfo.ActualWidth;
                }
                else if (viewMode == ReportItemViewMode.Print)
                {
                    location.Height = locationInfo.ActualHeight;
                    location.Width = locationInfo.ActualWidth;
                }
            }
            else
            {
                // Without any layout info the design size is used.
                location.Height = this.Height;
                location.Width = this.Width;
            }

            // All four values are rounded with the model's RoundLayoutMeasures setting before
            // being returned.
            location.Left = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, location.Left, 0);
            location.Top = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, location.Top, 0);
            location.Height = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, location.Height, 0);
            location.Width = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, location.Width, 0);
            return location;
        }

        private double GetBorderThickness()
        {
            double borderThickness = 0d;
            if (this.ContainerModel != null && this.ContainerModel is RectangleModel)
            {
                RectangleItemExpVal rectItemExpPro = (this.ContainerModel as RectangleModel).RectItemExpPro;
                if (rectItemExpPro != null && rectItemExpPro.Border != null)
                {
                    if (rectItemExpPro.Border.Default != null && rectItemExpPro.Border.Default.BorderStyle != BorderStyles.None)
                    {
                        borderThickness = Math.Ceiling(rectItemExpPro.Border.Default.Thickness);
                    }
                    if (rectItemExpPro.Border.TopBorder != null)
                    {
                        if (rectItemExpPro.Border.TopBorder.BorderStyle == BorderStyles.None)
                        {
                            borderThickness = 0;
                        }
                        else if (borderThickness < rectItemExpPro.Border.TopBorder.Thickness)
                        {
                            borderThickness = Math.Ceiling(rectItemExpPro.Border.TopBorder.Thickness);
                        }
                    }
                }
            }
            return borderThickness;
        }

        /// <summary>
        /// Gets border information to get page child item size if child report contains border size
        /// </summary>
        public double GetBorderGapSize(int page)
        {
            double horSize = 0;
            double verSize = 0;
            try
            {
                // For rectangles and subreports the border comes from the evaluated item
                // properties; other container types contribute nothing.
                if (this is ContainerItemModel)
                {
                    RectangleItemExpVal style = null;
                    if (this is RectangleModel)
                    {
                        style = (this as RectangleModel).RectItemExpPro;
                    }
                    else if (this is SubReportModel)
                    {
                        style = (this as SubReportModel).SubReportItemExpVal;
                    }
                    if (style != null && style.Border != null)
                    {
                        if (style.Border.Default != null && style.Border.Default.BorderStyle != BorderStyles.None)
                        {
                            // A visible default border sets both sums; a side border replaces its
                            // sum only when it is thicker.
                            verSize = horSize = style.Border.Default.Thickness;
                        }
                        if (style.Border.BottomBorder != null && style.Border.BottomBorder.BorderStyle != BorderStyles.None)
                        {
                            if (horSize < style.Border.BottomBorder.Thickness)
                            {
                                horSize = style.Border.BottomBorder.Thickness;
                            }
                        }
                        if (style.Border.TopBorder != null && style.Border.TopBorder.BorderStyle != BorderStyles.None)
                        {
                            if (verSize < style.Border.TopBorder.Thickness)
                            {
                                verSize = style.Border.TopBorder.Thickness;
                            }
                        }
                    }
                }
                else if (this is TablixModel)
                {
                    // For a tablix the outer border comes first; the borders of the cells on the
                    // first and last rows of this page can then raise the sums.
                    TablixModel report = this as TablixModel;
                    if (report.BorderExpVal != null)
                    {
                        var border = report.BorderExpVal;
                        if (border.Default != null && border.Default.BorderStyle != BorderStyles.None)
                        {
                            verSize = horSize = border.Default.Thickness;
                        }
                        if (border.BottomBorder != null && border.BottomBorder.BorderStyle != BorderStyles.None)
                        {
                            if (horSize < border.BottomBorder.Thickness)
                            {
                                horSize = border.BottomBorder.Thickness;
                            }
                        }
                        if (border.TopBorder != null && border.TopBorder.BorderStyle != BorderStyles.None)
                        {
                            if (verSize < border.TopBorder.Thickness)
                            {
                                verSize = border.TopBorder.Thickness;
                            }
                        }
                    }
                    // Maps the page number to the tablix's own page index in Normal view; a
                    // negative result means the tablix has no page there and no cells are checked.
                    int mapPage = report.GetPage(page, ReportItemViewMode.Normal);
                    // A tablix in error is sized from its outer border only.
                    if (report.HasError(report.ErrorInformation))
                        return Math.Ceiling(horSize + verSize);
                    if (report.PageSizes != null && mapPage >= 0)
                    {
                        TablixPageInfo tabPageInfo = report.PageSizes[mapPage];
                        if (tabPageInfo != null && tabPageInfo.ColumnIndices != null)
                        {
                            // For each column on this page, the top cell (first row) can raise
                            // verSize and the bottom cell (last row) can raise horSize. The page
                            // must list at least one row.
                            for (int i = 0; i < tabPageInfo.ColumnIndices.Count(); i++)
                            {
                                int rowIndex = tabPageInfo.RowIndices.First().Index;
                                int colIndex = tabPageInfo.ColumnIndices[i].Index;
                                TablixCellInfo cell = null;
                                // A column index beyond the row's cell list gives no cell, and
                                // that column adds nothing.
                                if (colIndex < report.Data[rowIndex].CellInfo.Count)
                                {
                                    // With virtual evaluation and non-default page creation the
                                    // cell is cloned on demand, so the stored cell is not changed
                                    // by the evaluation below.
                                    if (Model.EnableVirtualEvaluation && Model.PerformanceSetting != null && Model.PerformanceSetting.PageCreation != PageCreation.Default && report.Data[rowIndex].CellInfo[colIndex] != null)
                                    {
                                        cell = report.Data[rowIndex].CellInfo[colIndex].CloneOnDemand("GetBorderGapSizeFirstIndex") as TablixCellInfo;
                                    }
                                    else
                                    {
                                        cell = report.Data[rowIndex].CellInfo[colIndex];
                                    }
                                }
                                // Under virtual evaluation the cell's state is loaded and its
                                // border evaluated before the border is read.
                                if (cell != null && Model.EnableVirtualEvaluation)
                                {
                                    cell.SetEvalItems(report, rowIndex, colIndex);
                                    cell.EvaluateItemBorder();
                                }
                                // Only visible default or top borders of the top cell count, and
                                // only when they are thicker than the current verSize.
                                if (cell != null && cell.Border != null)
                                {
                                    if (cell.Border.Default != null && cell.Border.Default.BorderStyle != BorderStyles.None && verSize < cell.Border.Default.Thickness)
                                    {
                                        verSize = cell.Border.Default.Thickness;
                                    }
                                    if (cell.Border.TopBorder != null && cell.Border.TopBorder.BorderStyle != BorderStyles.None && verSize < cell.Border.TopBorder.Thickness)
                                    {
                                        verSize = cell.Border.TopBorder.Thickness;
                                    }
                                }
                                if (cell != null)
                                {
                                    // Hands the cell's evaluated state back to the tablix after
                                    // its border has been read.
                                    cell.UpdateEvalItems(report, rowIndex, colIndex, true);
                                }


                                // The same steps repeat for the bottom cell of the column, this
                                // time raising horSize from its default or bottom border.
                                rowIndex = tabPageInfo.RowIndices.Last().Index;
                                colIndex = tabPageInfo.ColumnIndices[i].Index;
                                cell = null;
                                if (colIndex < report.Data[rowIndex].CellInfo.Count)
                                {
                                    if (Model.EnableVirtualEvaluation && Model.PerformanceSetting != null && Model.PerformanceSetting.PageCreation != PageCreation.Default && report.Data[rowIndex].CellInfo[colIndex] != null)
                                    {
                                        cell = report.Data[rowIndex].CellInfo[colIndex].CloneOnDemand("GetBorderGapSizeLastIndex") as TablixCellInfo;
                                    }
                                    else
                                    {
                                        cell = report.Data[rowIndex].CellInfo[colIndex];
                                    }
                                }
                                if (cell != null && Model.EnableVirtualEvaluation)
                                {
                                    cell.SetEvalItems(report, rowIndex, colIndex);
                                    cell.EvaluateItemBorder();
                                }
                                if (cell != null && cell.Border != null)
                                {
                                    if (cell.Border.Default != null && cell.Border.Default.BorderStyle != BorderStyles.None && horSize < cell.Border.Default.Thickness)
                                    {
                                        horSize = cell.Border.Default.Thickness;
                                    }
                                    if (cell.Border.BottomBorder != null && cell.Border.BottomBorder.BorderStyle != BorderStyles.None && horSize < cell.Border.BottomBorder.Thickness)
                                    {
                                        horSize = cell.Border.BottomBorder.Thickness;
                                    }
                                }
                                if (cell != null)
                                {
                                    cell.UpdateEvalItems(report, rowIndex, colIndex, true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged as RE0583 and not thrown; the sizes gathered so far are
                // still returned.
                ReportUtil.LogUnknownException(Model?.CommonProperties, "RE0583", "border gap size in report item", ex, "GetBorderGapSize", "ReportItemModeler");

            }
            return Math.Ceiling(horSize + verSize);
        }

        /// <summary>
        /// Get page number of report item
        /// </summary>
        public virtual int GetPage(int page, ReportItemViewMode viewMode)
        {
            // Print and Flow use their own layout info. Any other mode uses PageInfo when it
            // exists.
            LayoutReportItemModel locationInfo = null;
            if (viewMode == ReportItemViewMode.Print)
                locationInfo = this.PrintPageInfo;
            else if (viewMode == ReportItemViewMode.Flow)
                locationInfo = this.FlowLayoutInfo;
            else if (this.PageInfo != null)
                locationInfo = this.PageInfo;

            // BelongsTo maps a layout page to the item's page; for example, an entry from layout
            // page 4 to item page 1 makes a call for page 4 return 1.
            if (locationInfo != null && locationInfo.BelongsTo != null && locationInfo.BelongsTo.Keys.Contains(page))
            {
                return locationInfo.BelongsTo[page];
            }
            else if (this.IsRepeat)
            {
                // Repeated items appear on every page, so without a mapping they use their first
                // page.
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Try parse value to given type
        /// </summary>
        public T TryParse<T>(object value)
        {
            // Converts with the invariant culture, so "1.5" parses the same under any current
            // culture. A null value or any conversion failure returns the type's default; for
            // example, "abc" as int gives 0.
            try
            {
                if (value == null)
                {
                    return default(T);
                }

                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Try convert enum member from string
        /// </summary>
        public T TryEnum<T>(string enumMember) where T : struct
        {
            try
            {
                T temp;
                // Parsing ignores case. When parsing fails, temp keeps the default value, so the
                // default enum member is returned rather than an exception being thrown.
                Enum.TryParse(enumMember, true, out temp);
                return temp;
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Update model information to another model
        /// </summary>
        public void UpdateModel(IReportItemModeler itemModel)
        {
            // Copies design-time and layout settings into a new model built for another
            // evaluation. Evaluated state such as Actual sizes and layout infos is not copied.
            itemModel.ReportItem = this.ReportItem;
            itemModel.DataSetName = this.DataSetName;
            itemModel.CanGrow = this.CanGrow;
            itemModel.CanShrink = this.CanShrink;
            itemModel.IsSubReportChild = this.IsSubReportChild;
            itemModel.IsTablixChild = this.IsTablixChild;
            itemModel.IsTablixInnerChild = this.IsTablixInnerChild;
            itemModel.IsHiddenDynamic = this.IsHiddenDynamic;
            itemModel.ContainerModel = this.ContainerModel;
            itemModel.ExpFilters = this.ExpFilters;
            itemModel.ExpSorting = this.ExpSorting;
            itemModel.KeepTogether = this.KeepTogether;
            itemModel.Name = this.Name;
            itemModel.ItemName = this.ItemName;
            itemModel.DocumentMapLabel = this.DocumentMapLabel;
            itemModel.IsRepeat = this.IsRepeat;

            // Charts, maps, gauges and custom items each get a fresh unique name starting with
            // "DataVisualEval". The same name is written back to this model, so source and copy
            // share it.
            if (ModelType == ModelType.ChartModel || ModelType == ModelType.MapModel || ModelType == ModelType.GaugeModel || ModelType == ModelType.CustomReportItemModel)
            {
                itemModel.ItemName = ItemName = ReportUtil.GetUniqueItemName("DataVisualEval");
            }
            itemModel.HasVisualization = this.HasVisualization;
            itemModel.Top = this.Top;
            itemModel.Left = this.Left;
            itemModel.Width = this.Width;
            itemModel.Height = this.Height;
            itemModel.Model = this.Model;
            itemModel.ModelType = this.ModelType;
            itemModel.ToggleItem = this.ToggleItem;
            itemModel.PageBreak = this.PageBreak;
            // The error is copied field by field into a new ErrorInformation, so changing the
            // copy's error does not change this model's.
            if (ErrorInformation != null)
            {
                itemModel.ErrorInformation = new ErrorInformation();
                itemModel.ErrorInformation.Code = this.ErrorInformation.Code;
                itemModel.ErrorInformation.Message = this.ErrorInformation.Message;
                itemModel.ErrorInformation.Detail = this.ErrorInformation.Detail;
                itemModel.ErrorInformation.Exception = this.ErrorInformation.Exception;
            }
            // Only tablix children get rebuilt child models, attached to the copy as their
            // container.
            if (IsTablixChild || IsTablixInnerChild)
            {
                if (this.ReportItemModelers != null)
                    itemModel.ReportItemModelers = this.GetItemModels(itemModel);
            }
        }

        /// <summary>
        /// Disposes evaluation time report item objects
        /// </summary>
        public virtual void DisposeEvalObjects()
        {
            // Releases the data bound for evaluation here and in every entry of the child
            // collection; the definitions are kept.
            DataSource = null;
            if (ReportItemModelers != null)
            {
                foreach (var collection in ReportItemModelers)
                {
                    collection.DisposeEvalObjects();
                }
            }
        }

        /// <summary>
        /// Disposes evaluation time cloned report item objects
        /// </summary>
        public virtual void DisposeClonedReportItemObj()
        {
            // Each child releases its own references first. Then the collection is emptied and
            // every reference to definitions, layout and model is dropped, so the model cannot be
            // used afterwards.
            if (ReportItemModelers != null)
            {
                foreach (var collection in ReportItemModelers)
                {
                    collection.DisposeClonedReportItemObj();
                }
                ReportItemModelers.Clear();
            }
            if (DocumentMapInfo != null)
            {
                DocumentMapInfo.Dispose();
                DocumentMapInfo = null;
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
        /// Dispose all report item model objects
        /// </summary>
        public virtual void DisposeReportItemObj()
        {
            // Releases evaluation data recursively first, then tears down each child completely,
            // and finally drops this model's own references.
            this.DisposeEvalObjects();
            if (ReportItemModelers != null)
            {
                foreach (var collection in ReportItemModelers)
                {
                    collection.DisposeReportItemObj();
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
            this.DocumentMapLabel = null;
            this.ReportItemModelers = null;
            this.Model = null;
            this.ReportItem = null;
            this.FlowLayoutInfo = null;
            this.PageInfo = null;
            this.PrintPageInfo = null;
            this.ContainerModel = null;
            this.DataSetName = null;
            this.ExpSorting = null;
            this.ExpFilters = null;
            this.Name = null;
            this.ToggleItem = null;
            this.PageModelFactory = null;
            this.ReportItem = null;
            this.ToggleInfo = null;
            this.PageModelFactory = null;
            this.ExceptionDetails = null;
            this.DataSetName = null;
            this.ToggleItemsName = null;
            this.ToolTip = null;
            this.ErrorInformation = null;
        }
        /// <summary>
        /// Gets updated pages collection of report item 
        /// </summary>
        public virtual List<ReportPageInfo> GetPageInfo(ReportItemViewMode updateMode)
        {
            // The base has no per-page info; returning null makes GetMargin fall back to layout
            // info or design size.
            return null;
        }

        /// <summary>
        /// Gets updated pages width collection of report item
        /// </summary>
        public virtual List<double> GetPageWidths(ReportItemViewMode updateMode)
        {
            // The base has no per-page widths and returns null.
            return null;
        }

        /// <summary>
        /// Gets child element of the report item
        /// </summary>
        public ReportModelContentCollection GetItemModels(IReportItemModeler containerModel)
        {
            // Builds a flat collection of new models for the direct children: each child's copy
            // followed by that copy's own descendants. The copies are attached to the given
            // container.
            ReportModelContentCollection collection = new ReportModelContentCollection();
            foreach (var itemModel in this.ReportItemModelers.Where(item => { return item.ContainerModel == this; }))
            {
                // GetModel is virtual and creates the copy; derived models provide it.
                var model = itemModel.GetModel();
                collection.Add(model);
                model.ContainerModel = containerModel;
                // The copy's descendants are added to the same collection so the result stays
                // flat; only direct copies get the new container.
                if (model.ReportItemModelers != null)
                {
                    collection.AddRange(model.ReportItemModelers);
                }
            }
            return collection;
        }

        /// <summary>
        /// Method to update the page number based on the current page of model
        /// </summary>
        public virtual void UpdateReportNavigationInfo(int pageNo, ReportItemViewMode layoutMode)
        {
            // Page numbers are stored one-based, so page index 0 is shown as page 1.
            // DocumentMapInfo is dropped afterwards, so only the first call sets the node's page.
            if (DocumentMapInfo != null)
            {
                DocumentMapInfo.PageNo = pageNo + 1;
                DocumentMapInfo = null;
            }
            // Bookmarks are updated on every call, so the last page and position reported win.
            if (!string.IsNullOrEmpty(Bookmark) && this.Model.BookmarkInfos != null && this.Model.BookmarkInfos.ContainsKey(Bookmark))
            {
                this.Model.BookmarkInfos[Bookmark].PageNo = pageNo + 1;
                this.Model.BookmarkInfos[Bookmark].LeftPosition = Left;
                this.Model.BookmarkInfos[Bookmark].TopPosition = Top;
            }
        }

        /// <summary>
        /// Evaluates the child models of a visible item after passing this item's data source to
        /// each data-region child that has none. It then derives IsHiddenDynamic and
        /// HasVisualization from the evaluated children.
        /// </summary>
        public void EvaluateReportItemsModels()
        {
            if (this.ReportItemModelers != null && !this.IsItemHidden() && ReportItemModelers.Count > 0)
            {
                // Clears the layout factory before re-evaluation, so a new one is built in the
                // next width pass.
                if (this.PageModelFactory != null)
                {
                    this.PageModelFactory = null;
                }
                if (ReportItemModelers != null)
                {
                    for (int i = 0; i < ReportItemModelers.Count; i++)
                    {
                        var modeler = ReportItemModelers[i];
                        // Text boxes, lines, images and subreports do not receive the parent's
                        // data source, and children that already have one keep it.
                        if (modeler != null && modeler.ModelType != ModelType.TextBoxModel && modeler.ModelType != ModelType.LineModel &&
                           modeler.ModelType != ModelType.ImageModel && modeler.ModelType != ModelType.SubReportModel
                            && modeler.DataSource == null)
                        {
                            modeler.DataSource = this.DataSource;
                        }
                        else if (modeler != null && modeler.ModelType == ModelType.SubReportModel && modeler.ReportItemModelers != null)
                        {
                            // A subreport's own modelers follow it in the list; skipping that many
                            // entries leaves them with their own data. With 3 nested modelers, the
                            // loop moves on to the fourth entry after the subreport.
                            i += modeler.ReportItemModelers.Count;
                        }
                    }

                    // Evaluation of all children runs only after every data source has been
                    // assigned.
                    ReportItemModelers.Evaluate();
                    // A tablix child counts as dynamically hidden when any child is hidden
                    // dynamically; other items only when all of their children are.
                    if (IsTablixChild)
                    {
                        IsHiddenDynamic = ReportItemModelers.Any(x => x.Hidden && x.IsHiddenDynamic);
                    }
                    else
                    {
                        IsHiddenDynamic = ReportItemModelers.All(x => x.Hidden && x.IsHiddenDynamic);
                    }
                    // HasVisualization becomes true only when some child has both a visualization
                    // and an SVG image; a true value already set is never cleared here.
                    if (!HasVisualization)
                    {
                        HasVisualization = ReportItemModelers.Any(x => x.HasVisualization && x.HasSvgImage());
                    }
                }
            }
        }

        /// <summary>
        /// Returns the model's key for the value, or null for a null value. A ReportException is
        /// collected in ExceptionDetails and gives null; any other exception is logged as RE0583
        /// and thrown again.
        /// </summary>
        internal string GetExpressionKey(string value)
        {
            try
            {
                if (value != null)
                    return Model.GetExpressionKey(value);
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    this.AddExceptionDetails((ex as ReportException).ErrorInformation);
                }
                else
                {
                    ReportUtil.LogUnknownException(Model?.CommonProperties, "RE0583", "expression key in report item", ex, "GetExpressionKey", "ReportItemModeler");
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts the value with the invariant culture before getting its key; for example, the
        /// double 1.5 becomes "1.5" whatever the current culture.
        /// </summary>
        internal string GetExpressionKey(object value)
        {
            return this.GetExpressionKey(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Evaluates a given expression key.
        /// </summary>
        public object GetEvalExpression(string key)
        {
            // Evaluates the key through the model. A ReportException is collected and gives null;
            // other exceptions are logged and thrown again.
            try
            {
                return this.Model.GetEvalExpression(key);
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    this.AddExceptionDetails((ex as ReportException).ErrorInformation);
                }
                else
                {
                    ReportUtil.LogUnknownException(Model?.CommonProperties, "RE0583", "expression key in report item", ex, "GetEvalExpression", "ReportItemModeler");
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Evaluate a given expression string.
        /// </summary>
        public string GetEvalExpressionString(string key)
        {
            // Same error handling as GetEvalExpression, but the model returns the result as a
            // string.
            try
            {
                return this.Model.GetEvalExpressionString(key);
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    this.AddExceptionDetails((ex as ReportException).ErrorInformation);
                }
                else
                {
                    ReportUtil.LogUnknownException(Model?.CommonProperties, "RE0583", "expression string in report item", ex, "GetEvalExpression", "ReportIteModeler");
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets whether container is hidden or not
        /// </summary>
        public bool GetContainerHidden()
        {
            // Walks up the whole container chain; any hidden ancestor makes this return true.
            if (this.ContainerModel != null)
            {
                if (this.ContainerModel.Hidden)
                {
                    return true;
                }
                else
                {
                    return this.ContainerModel.GetContainerHidden();
                }
            }
            return false;
        }

        /// <summary>
        /// Gets whether container has render format or not
        /// </summary>
        public bool GetContainerHasRenderFormat()
        {
            // Walks up the container chain the same way and returns true as soon as an ancestor
            // has a render format.
            if (this.ContainerModel != null)
            {
                if (this.ContainerModel.HasRenderFormat)
                {
                    return true;
                }
                else
                {
                    return this.ContainerModel.GetContainerHasRenderFormat();
                }
            }
            return false;
        }

        /// <summary>
        /// gets whether the report item and it's container are hidden or not
        /// </summary>
        public bool IsItemHidden()
        {
            // Only this item and its immediate container are checked. A hidden item or container
            // that has a toggle item counts as not hidden, because the user can show it.
            if (!Hidden && this.ContainerModel != null)
            {
                return this.ContainerModel.Hidden && string.IsNullOrEmpty(ContainerModel.ToggleItem);
            }
            else
            {
                // For example, Hidden true with ToggleItem "Tb1" gives false, and Hidden true with
                // no toggle gives true.
                return Hidden && string.IsNullOrEmpty(ToggleItem);
            }
        }


        #endregion Public APIs

        #region Events
        void collection_ReportItemsEvaluated(object sender, ReportItemsEvaluatedEventArgs e)
        {
            (sender as ReportModelContentCollection).ReportItemsEvaluated -= new ReportItemsEvaluatedHanlder(collection_ReportItemsEvaluated);
            (sender as ReportModelContentCollection).Clear();
            this.RaiseReportItemEvaluated(e.Exception);
        }      

        #endregion Events

        #region Virtual APIs

        /// <summary>
        /// Evaluates current report item model.
        /// </summary>  
        public virtual void Evaluate()
        {
            // The base has nothing to evaluate; it raises the event, which also marks evaluation
            // as completed.
            this.RaiseReportItemEvaluated(null);
        }

        /// <summary>
        /// Evaluate item properties
        /// </summary>
        public virtual void EvaluateItemProperties()
        {
            // Only tablix children evaluate their child items here, and only when the model does
            // not ask to skip these calls.
            if (this.ReportItemModelers != null && IsTablixChild && !Model.IgnoreChildItemPropertiesEvalCall)
            {
                foreach (var item in this.ReportItemModelers)
                {
                    // With virtual evaluation each child's failure is caught and stored on that
                    // child, so one failing item does not stop the others.
                    if (Model.EnableVirtualEvaluation)
                    {
                        ReportItemModeler reportItemModeler = item as ReportItemModeler;
                        try
                        {
                            item.EvaluateItemProperties();
                        }
                        catch (Exception ex)
                        {
                            if (ex is ReportException)
                            {
                                reportItemModeler.AddExceptionDetails((ex as ReportException).ErrorInformation);
                            }
                            else
                            {
                                // Exceptions other than ReportException are wrapped as RE0559 with
                                // the child's name and stack trace before being stored.
                                ReportException re = ReportUtil.UpdateException(Model?.CommonProperties, "RE0559", null, item.Name, null, null, null, ex.StackTrace, ex);
                                reportItemModeler.AddExceptionDetails(re.ErrorInformation);
                            }
                        }
                        // After each child's attempt its collected details are merged under
                        // RE0560. A child without details keeps its ErrorInformation unchanged.
                        reportItemModeler.SetErrorInformation("RE0560");
                    }
                    else
                    {
                        // Without virtual evaluation exceptions propagate to the caller.
                        item.EvaluateItemProperties();
                    }
                }
            }
        }

        /// <summary>
        /// report items style properties for table cells report items
        /// </summary>
        public virtual void EvaluateItemBorder()
        {
        }

        /// <summary>
        /// evaluate report item properties and style properties ()
        /// </summary>
        public virtual void EvaluateUpdateSizeItemProperties()
        {
            // Hidden items take no space, so their size-related properties are not evaluated.
            if (Hidden)
            {
                return;
            }
            if (this.ReportItemModelers != null && IsTablixChild)
            {
                foreach (var item in this.ReportItemModelers)
                {
                    // Only children whose size can change are evaluated: those that can grow or
                    // shrink, plus rectangles and subreports.
                    if (item.CanGrow || item.CanShrink || item.ModelType == ModelType.RectangleModel
                        || item.ModelType == ModelType.SubReportModel)
                        item.EvaluateUpdateSizeItemProperties();
                }
            }
        }

        private Stream GetImgStream(string imgstr)
        {
            byte[] imgBytes = Convert.FromBase64String(imgstr);
            System.IO.Stream imgStream = new System.IO.MemoryStream(imgBytes);
            return imgStream;
        }

        /// <summary>
        /// Get a new report item model from the current report item
        /// </summary>
        public virtual IReportItemModeler GetModel()
        {
            // The base returns no copy; GetItemModels depends on derived models to build it.
            return null;
        }

        #endregion

        #region "Report Data APIs"
        /// <summary>
        /// Initialize the CollapseReportItem information to toggle item
        /// </summary>    
        public void InitializeToggleItems()
        {
            ReportToggleInfo currentToogleInfo = null;
            if (!string.IsNullOrEmpty(this.ToggleItem) && !this.IsTablixChild && !this.IsTablixInnerChild)
            {
                if (currentToogleInfo == null)
                    currentToogleInfo = new ReportToggleInfo();

                // A new toggle info object is created on each call and added to the model's
                // collection when the collection does not already contain it.
                if (!Model.ToggleItemsCollection.Contains(currentToogleInfo))
                    Model.AddToggleInfo(currentToogleInfo);

                // When the toggle name is already mapped, this item joins the existing entry's
                // items; otherwise the new info is mapped first and then the item is added.
                if (this.Model.ToggleItemsModel.Keys.Contains(this.ToggleItem))
                {
                    this.Model.ToggleItemsModel[this.ToggleItem].ReportItems.Add(this);
                }
                else
                {
                    this.Model.ToggleItemsModel.Add(this.ToggleItem, currentToogleInfo);
                    this.Model.ToggleItemsModel[this.ToggleItem].ReportItems.Add(this);
                }
            }
        }


        /// <summary>
        /// Add editable TextBox information in ModelProperties
        /// </summary>  
        public void AddEditableItems()
        {
            // Text boxes are always keyed by Name, and other items by ItemName when it is set,
            // otherwise by Name.
            string itemName = string.IsNullOrEmpty(ItemName) || ModelType == ModelType.TextBoxModel ? Name : ItemName;
            if (Model.EditableItemModel != null && !Model.EditableItemModel.ContainsKey(itemName))
            {
                // Text boxes inside tablixes are not registered; all other items are, and the
                // first item registered under a key keeps it.
                if (ModelType == ModelType.TextBoxModel && !IsTablixChild || ModelType != ModelType.TextBoxModel)
                    Model.EditableItemModel.Add(itemName, this);
            }
        }

        /// <summary>
        /// Get textboxmodel based on the itemname
        /// </summary>
        public virtual TextboxModel GetTextBoxModel(string itemName)
        {
            try
            {
                // Looks among the body's item models for a text box with the given name; the first
                // match is used.
                var item = this.Model.BodyReportItemModels.Where(t => t.Name == itemName && t.ModelType == ModelType.TextBoxModel);
                if (item.Count() > 0)
                {
                    TextboxModel setModel = (item.First()) as TextboxModel;
                    // The matching text box is marked as a toggle, records this item as one it
                    // toggles, and the model is flagged as containing toggles.
                    setModel.IsToggle = true;
                    setModel.AddReportItemToggle(this.Name);
                    Model.isContainsToggle = true;
                    return setModel;
                }
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    this.AddExceptionDetails((ex as ReportException).ErrorInformation);
                }
                else
                {
                    // Failures other than ReportException are wrapped as RE0556 with this item's
                    // name and collected; either way the method returns null.
                    ReportException re = ReportUtil.UpdateException(Model?.CommonProperties, "RE0556", null, this.Name, null, null, ex.Message, ex.StackTrace, ex);
                    this.AddExceptionDetails(re.ErrorInformation);
                }
            }
            return null;
        }
        /// <summary>
        /// Update size of the report item
        /// </summary>    
        public virtual bool UpdateHeight(double firstPageHeight, LayoutReportItemModel locationInfo, double preferredHeight, ReportItemViewMode itemViewMode)
        {
            // A hidden item reserves no height when its visibility is dynamic and its rounded
            // design height when it is not. It returns true so the caller stops there.
            if (Hidden || this.GetContainerHidden())
            {
                locationInfo.ActualHeight = this.IsHiddenDynamic ? 0 : ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, Height, 0);
                return true;
            }
            locationInfo.ActualHeight = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, Height, 0);
            // An item in error is laid out on a single page at its design height.
            if (this.HasError())
            {
                locationInfo.TotalPages = 1;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Update width of the report item
        /// </summary>  
        public virtual bool UpdateWidth(double firstPageWidth, LayoutReportItemModel locationInfo, double preferredWidth, ReportItemViewMode itemViewMode)
        {
            // Hidden width follows the same rule as height, zero when dynamic and the design width
            // otherwise, but here the width is not rounded.
            if (Hidden || this.GetContainerHidden())
            {
                locationInfo.ActualWidth = this.IsHiddenDynamic ? 0 : this.Width;
                return true;
            }
            locationInfo.ActualWidth = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, this.Width, 0);
            if (this.HasError())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get item data 
        /// </summary>
        public virtual ReportDataResult GetItemData(Dictionary<string, List<string>> filterData = null, bool isSchema = false)
        {
            // The base item provides no data and returns null.
            return null;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Raise the reportitemloaded event
        /// </summary>
        public void RaiseReportItemLoaded(Exception e)
        {
            // Listeners receive this item and the exception, which is null on success.
            if (this.ReportItemLoaded != null)
            {
                this.ReportItemLoaded(this, new ReportItemLoadedEventArgs() { Exception = e });
            }
        }

        /// <summary>
        /// raise the reportmodel evaluted event on the same report item model
        /// </summary>
        public void RaiseReportItemEvaluated(Exception e)
        {
            if (this.ReportItemEvaluated != null)
            {
                this.ReportItemEvaluated(this, new ReportItemEvaluatedEventArgs() { Exception = e });
            }
            // The completed flag is set whether or not anyone is listening.
            this.IsEvaluateCompleted = true;
        }

        /// <summary>
        /// Update page layout information to report item
        /// </summary>
        internal void UpdatePageModelFactory(bool iswidth, ReportItemViewMode itemViewMode)
        {
            // The width pass creates the factory when needed and copies page settings from the
            // report-level factory. The height pass reuses that factory and refreshes only the
            // width page count, so the width pass must run first.
            if (iswidth)
            {
                if (PageModelFactory == null)
                    PageModelFactory = new PageModelFactory(this);

                PageModelFactory.Margin = Model.PageModelFactory.Margin;
                PageModelFactory.HeaderHeight = PageModelFactory.headerHeight =
                                                                Model.PageModelFactory.HeaderHeight;
                PageModelFactory.FooterHeight = PageModelFactory.footerHeight =
                                                                Model.PageModelFactory.FooterHeight;
                PageModelFactory.PageHeight = Model.PageModelFactory.PageHeight;
                PageModelFactory.PageWidth = Model.PageModelFactory.PageWidth;

                PageModelFactory.MaxHeight = Model.PageModelFactory.MaxHeight;

                // The item's own left page number is used as the start page, so horizontal layout
                // continues from where the item begins.
                PageModelFactory.LayoutLeftStartPage = this.LayoutPageLeftNumber;
                PageModelFactory.InteractiveHeight = Model.PageModelFactory.InteractiveHeight;
                PageModelFactory.Columns = Model.PageModelFactory.Columns;
                PageModelFactory.ColumnSpacing = Model.PageModelFactory.ColumnSpacing;
                PageModelFactory.WidthPageCount = Model.PageModelFactory.WidthPageCount;

                // Flow and Normal have their own layout methods; every other mode is laid out as
                // print.
                if (itemViewMode == ReportItemViewMode.Flow)
                    PageModelFactory.UpdateFlowPageLayout(true);
                else if (itemViewMode == ReportItemViewMode.Normal)
                    PageModelFactory.UpdatePageLayout(true);
                else
                    PageModelFactory.UpdatePrintPageLayout(true);
            }
            else
            {
                // Only the width page count is refreshed here; the other settings remain from the
                // width pass.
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
    }
}
