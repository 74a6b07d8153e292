/*
 * Turns a custom report item from the report definition into a model that later stages evaluate,
 * size and split into pages. The constructor copies pixel geometry and calls Parse. Parse stores
 * style, border, action and custom property values as expression keys in itemPropertyExp, and asks
 * the renderer extension registered for the item's Type to build CriModelDefinition. Evaluate
 * later runs those keys through the model's shared ExpressionEngine in EvaluateItemProperties,
 * writes the results into ItemProperties and back into CriModelDefinition, and then lets the
 * extension produce ImageData. UpdateWidth must run before UpdateHeight for the same view mode,
 * because UpdateHeight pairs each vertical slice with the page widths that UpdateWidth stored.
 */
using System.Collections.Generic;
using BoldReports.RDL.Data;
using System.Linq;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.RDL.Layout;
using Newtonsoft.Json;
using System;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Json.NET serializes the public members and each member marked [JsonProperty], including the
    /// private itemPropertyExp and isEvaluateCall fields. A serialized model therefore keeps both
    /// the parsed expression keys and the evaluated values.
    /// </summary>
    [JsonObject]
    internal class CustomReportItemModel : ReportItemModeler
    {
        /// <summary>
        /// Assigned only from the renderer extension's GeneratedReportItem at the end of
        /// EvaluateItemProperties, and set to null by DisposeReportItemObj. It is not assigned when
        /// no extension is registered for the item's Type.
        /// </summary>
        [JsonProperty]
        public byte[] ImageData
        {
            get;
            set;
        }
        /// <summary>
        /// Taken as-is from the DOM item during Parse; no code here evaluates or changes it.
        /// </summary>
        [JsonProperty]
        internal CustomData CustomData
        {
            get;
            set;
        }
        /// <summary>
        /// Definition object handed to the renderer extension. It is created in Intialize from the
        /// DOM item. Each EvaluateItemProperties call then overwrites its custom properties,
        /// tooltip, style and padding with evaluated values before the extension's
        /// EvaluateReportItemInstance receives it.
        /// </summary>
        [JsonProperty]
        internal Data.CustomReportItem CriModelDefinition
        {
            get;
            set;
        }
        /// <summary>
        /// Evaluated values for the current instance. EvaluateItemProperties replaces it with a new
        /// object on each call, while EvaluateItemBorder creates one only if it is still null.
        /// </summary>
        [JsonProperty]
        public CustomItemExpVal ItemProperties
        {
            get;
            set;
        }
        /// <summary>
        /// Expression keys built once by Parse and reused by each later evaluation, which turns
        /// them into values through Model.ExpressionEngine.GetEvalExpressionString. GetModel
        /// assigns this same instance to the copy it creates.
        /// </summary>
        [JsonProperty]
        CustomItemExp itemPropertyExp;
        /// <summary>
        /// When true, EvaluateItemProperties skips the renderer extension call and leaves ImageData
        /// unchanged. Evaluate sets it only around its own EvaluateItemProperties call and resets
        /// it to false right after.
        /// </summary>
        [JsonProperty]
        bool isEvaluateCall = false;

        /// <summary>
        /// Leaves members unset and does not call Parse. GetModel uses it to build a copy that then
        /// receives state from the source item.
        /// </summary>
        internal CustomReportItemModel()
        {

        }

        /// <summary>
        /// isTablixChild marks an item placed inside a tablix, which Evaluate uses for virtual
        /// evaluation and parent-toggle decisions. isKeepTogether can only turn KeepTogether on,
        /// never off.
        /// </summary>
        internal CustomReportItemModel(ReportItem reportItem, ReportModel pageModel, bool isTablixChild, bool isKeepTogether)
        {
            try
            {
                this.IsTablixChild = isTablixChild;
                this.ModelType = ModelType.CustomReportItemModel;
                this.Model = pageModel;
                this.ReportItem = reportItem;
                this.Name = reportItem.Name;

                // Each of Top, Left, Width and Height is copied in pixels only when the DOM item
                // defines it, so an absent dimension keeps the base class's value.
                if (this.ReportItem.Top != null)
                {
                    this.Top = this.ReportItem.Top.PixelValue;
                }

                if (this.ReportItem.Left != null)
                {
                    this.Left = this.ReportItem.Left.PixelValue;
                }

                if (this.ReportItem.Width != null)
                {
                    this.Width = this.ReportItem.Width.PixelValue;
                }

                if (this.ReportItem.Height != null)
                {
                    this.Height = this.ReportItem.Height.PixelValue;
                }

                if (isKeepTogether)
                {
                    this.KeepTogether = true;
                }

                // Parse reads Model, ReportItem and Name, so it must come after they are set
                // above. It also registers this item on the shared expression engine.
                this.Parse();
            }
            catch (Exception ex)
            {
                // Errors are recorded on the model instead of being rethrown, so construction
                // always finishes. A ReportException keeps its own error details. Any other
                // exception is wrapped by ReportUtil.UpdateException with the item name and stack
                // trace.
                if (ex is ReportException)
                {
                    AddExceptionDetails(((ReportException)ex).ErrorInformation);
                }
                else
                {
                    ReportException reportException = ReportUtil.UpdateException(Model.CommonProperties, "RE0556", null, Name, null, null, null, ex.StackTrace, ex, null, null);
                    AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            // Called after the try block, whether Parse completed or an exception was recorded
            // above.
            this.SetErrorInformation("RE0555");
        }

        /// <summary>
        /// Substitutes text for each whole-token me.value in value, then returns the model's
        /// expression key for the result. A leading '=' on text is dropped so the substituted piece
        /// joins the surrounding expression: value "=me.value * 2" with text "=Fields!A.Value"
        /// becomes "=Fields!A.Value * 2". The IsMatch test is case-sensitive, while the Replace
        /// calls use IgnoreCase. An empty or null text sets value to null before the key is looked
        /// up.
        /// </summary>
        string GetRunExpressionKey(string value, string text)
        {
            // The lookarounds reject a match that has a word character directly before or after
            // it, so "myme.value" and "me.values" are left untouched.
            if (!string.IsNullOrEmpty(text) && value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"(?<![\w\d])me.value(?![\w\d])"))
            {
                if (text.StartsWith("="))
                {
                    value = System.Text.RegularExpressions.Regex.Replace(value, @"(?<![\w\d])me.value(?![\w\d])", text.Substring(1), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                else
                {
                    value = System.Text.RegularExpressions.Regex.Replace(value, @"(?<![\w\d])me.value(?![\w\d])", text, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
            }
            if (string.IsNullOrEmpty(text))
                value = null;
            string runExpressionKey = Model.GetExpressionKey(value);
            return runExpressionKey;
        }

        /// <summary>
        /// Converts the DOM item into expression keys held in itemPropertyExp; nothing is evaluated
        /// here. Sizes such as padding, border width and font size are also kept as Size objects.
        /// Evaluate can then use their PixelValue directly when they are not expressions, without
        /// going through the engine.
        /// </summary>
        void Parse()
        {
            DOM.CustomReportItem criItem = this.ReportItem as DOM.CustomReportItem;
            // Points the shared engine at this item before Intialize and the GetExpressionKey
            // calls below run, so the engine's context names this item while its keys are created.
            this.Model.ExpressionEngine.ReportItemName = this.ReportItem.Name;
            this.Model.ExpressionEngine.ReportItemModel = this;

            this.itemPropertyExp = new CustomItemExp();
            // Builds CriModelDefinition and lets a registered extension fill it from the raw DOM
            // values, before any key is stored.
            Intialize(criItem);
            this.CustomData = criItem.CustomData;
            if (criItem.CustomProperties != null)
            {
                itemPropertyExp.CustomPropertiesExp = new CustomPropertiesExp();
                // Both the Name and the Value of each custom property become keys, so names may be
                // expressions too. List order is kept, and EvaluateItemProperties evaluates them
                // in that same order.
                foreach (CustomProperty customProp in criItem.CustomProperties)
                {
                    CustomPropertyExp customPropExp = new CustomPropertyExp();
                    customPropExp.Name = GetExpressionKey(customProp.Name);
                    customPropExp.Value = GetExpressionKey(customProp.Value);
                    this.itemPropertyExp.CustomPropertiesExp.Add(customPropExp);
                }
            }

            if (!string.IsNullOrEmpty(criItem.DocumentMapLabel))
            {
                this.itemPropertyExp.DocumentMapLabel = GetExpressionKey(criItem.DocumentMapLabel);
            }
            // Tells the model whether this item has a document map label; the call is made with
            // false when the label is absent.
            Model.UpdateOnDemandProcessLimitation(!string.IsNullOrEmpty(criItem.DocumentMapLabel));

            // The bookmark key is stored even when the DOM value is empty; Evaluate only evaluates
            // it when the stored key is non-empty.
            itemPropertyExp.Bookmark = GetExpressionKey(criItem.Bookmark);
            if (criItem.Style != null)
            {
                Style style = criItem.Style;
                // Each side keeps its raw Size. A key is added only for sides whose Size is an
                // expression, and EvaluateItemProperties uses the same IsExpression test to choose
                // between PixelValue and the evaluated string.
                itemPropertyExp.Padding = new ThicknessExp();
                itemPropertyExp.Padding.TopSize = style.PaddingTop;
                itemPropertyExp.Padding.BottomSize = style.PaddingBottom;
                itemPropertyExp.Padding.LeftSize = style.PaddingLeft;
                itemPropertyExp.Padding.RightSize = style.PaddingRight;
                if (style.PaddingTop != null && style.PaddingTop.IsExpression)
                {
                    itemPropertyExp.Padding.Top = GetExpressionKey(style.PaddingTop.size);
                }
                if (style.PaddingLeft != null && style.PaddingLeft.IsExpression)
                {
                    itemPropertyExp.Padding.Left = GetExpressionKey(style.PaddingLeft.size);
                }
                if (style.PaddingBottom != null && style.PaddingBottom.IsExpression)
                {
                    itemPropertyExp.Padding.Bottom = GetExpressionKey(style.PaddingBottom.size);
                }
                if (style.PaddingRight != null && style.PaddingRight.IsExpression)
                {
                    itemPropertyExp.Padding.Right = GetExpressionKey(style.PaddingRight.size);
                }
                if (style.BackgroundColor != null)
                {
                    itemPropertyExp.BackGroundColor = GetExpressionKey(style.BackgroundColor);
                }

                if (style.BackgroundImage != null)
                {
                    itemPropertyExp.BackgroundImage = new ReportExp();
                    itemPropertyExp.BackgroundImage.ImageSource = style.BackgroundImage.Source;
                    itemPropertyExp.BackgroundImage.ImageValue = GetExpressionKey(style.BackgroundImage.Value);
                }
                if (style.Color != null)
                {
                    itemPropertyExp.Color = GetExpressionKey(style.Color);
                }
                // Format, Language, text color and the font fields are keyed without a null check,
                // unlike BackgroundColor and Color above, so GetExpressionKey can receive null
                // here.
                itemPropertyExp.Style = new StyleExp();
                itemPropertyExp.Style.Format = GetExpressionKey(style.Format);;
                itemPropertyExp.Style.Language = GetExpressionKey(style.Language);
                itemPropertyExp.Style.TextColor = GetExpressionKey(style.Color);
                itemPropertyExp.Style.Font.FontFamily = GetExpressionKey(style.FontFamily);
                itemPropertyExp.Style.Font.FontWeight= GetExpressionKey(style.FontWeight);
                itemPropertyExp.Style.Font.FontStyle = GetExpressionKey(style.FontStyle);
                itemPropertyExp.TextVerticalAlignment = GetExpressionKey(style.VerticalAlign);              
                // Direction is keyed from its ToString text, and EvaluateItemProperties parses the
                // evaluated text back with TryEnum<Direction>.
                itemPropertyExp.Direction = GetExpressionKey(style.Direction.ToString());
                // FontSizeValue keeps the Size itself. The FontSize key below is made whenever a
                // size exists, expression or not, but only the IsExpression case later evaluates
                // that key.
                itemPropertyExp.Style.Font.FontSizeValue = style.FontSize;                
                if (style.TextDecoration != null)
                {
                    itemPropertyExp.Style.TextDecoration = GetExpressionKey(style.TextDecoration);
                }
                
                if (style.FontSize != null)
                {
                    itemPropertyExp.Style.Font.FontSize = GetExpressionKey(style.FontSize.size);
                }
                
            }
            // Runs even without a Style, so itemPropertyExp.Border exists once Parse reaches this
            // point. DisposeReportItemObj reads Border without a null check.
            this.ParseBorder(criItem);
            if (!string.IsNullOrEmpty(criItem.ToolTip))
            {
                itemPropertyExp.ToolTip = GetExpressionKey(criItem.ToolTip);
            }

            // UpdateVisibility's result is stored as the Hidden key, and Evaluate parses its
            // evaluated text as a bool.
            itemPropertyExp .Hidden = this.UpdateVisibility(criItem.Visibility);

            // Actions are read only when at least one exists. Otherwise ActionInfoExp stays null,
            // and GetActionInfoVal receives null at evaluation.
            if (criItem.ActionInfo != null && criItem.ActionInfo.Actions.Any())
            {
                this.itemPropertyExp.ActionInfoExp = GetActionInfo(criItem.ActionInfo.Actions);
            }
        }

        /// <summary>
        /// Builds border keys for the default border and for each side. A side border starts as a
        /// copy of the default's brush, style, thickness key and ThicknessSize, then replaces only
        /// the parts it defines itself. Inheritance is therefore settled here, and
        /// EvaluateItemBorder can evaluate each side on its own. Example: a default Color of Red
        /// with Width 1pt, plus a BottomBorder that sets only Width 2pt, gives a bottom border
        /// keyed with Red's brush and the 2pt thickness.
        /// </summary>
        void ParseBorder(DOM.CustomReportItem criItem)
        {
            Style style = criItem.Style;
            itemPropertyExp.Border = new BorderExp();
            if (style != null)
            {
                // Stays null when the style has no default border; side borders then hold only
                // what they define.
                BorderExpProperties defaultDesig = null;
                if (style.Border != null)
                {
                    itemPropertyExp.Border.Default = new BorderExpProperties();
                    defaultDesig = itemPropertyExp.Border.Default;
                    // ThicknessSize is stored before the null check on Width, so it holds null
                    // when no default width is given.
                    itemPropertyExp.Border.Default.ThicknessSize = style.Border.Width;                    
                    if (style.Border.Color != null)
                    {
                        itemPropertyExp.Border.Default.BorderBrush = GetExpressionKey(style.Border.Color);
                    }
                    if (style.Border.Style != null)
                    {
                        itemPropertyExp.Border.Default.BorderStyle = GetExpressionKey(style.Border.Style);
                    }
                    if (style.Border.Width != null)
                    {
                        itemPropertyExp.Border.Default.Thickness = GetExpressionKey(style.Border.Width.size);
                    }                    
                }
                if (style.BottomBorder != null)
                {
                    itemPropertyExp.Border.BottomBorder = new BorderExpProperties();
                    BorderExpProperties borderStyle = itemPropertyExp.Border.BottomBorder;
                    if (defaultDesig != null)
                    {
                        borderStyle.BorderBrush = defaultDesig.BorderBrush;
                        borderStyle.BorderStyle = defaultDesig.BorderStyle;
                        borderStyle.Thickness = defaultDesig.Thickness;
                        borderStyle.ThicknessSize = defaultDesig.ThicknessSize;
                    }
                    if (style.BottomBorder.Color != null)
                    {
                        itemPropertyExp.Border.BottomBorder.BorderBrush = GetExpressionKey(style.BottomBorder.Color);
                    }
                    if (style.BottomBorder.Style != null)
                    {
                        itemPropertyExp.Border.BottomBorder.BorderStyle = GetExpressionKey(style.BottomBorder.Style);
                    }
                    if (style.BottomBorder.Width != null)
                    {
                        borderStyle.ThicknessSize = style.BottomBorder.Width;
                        itemPropertyExp.Border.BottomBorder.Thickness = GetExpressionKey(style.BottomBorder.Width.size);
                    }
                }
                if (style.TopBorder != null)
                {
                    itemPropertyExp.Border.TopBorder = new BorderExpProperties();
                    BorderExpProperties borderStyle = itemPropertyExp.Border.TopBorder;
                    if (defaultDesig != null)
                    {
                        borderStyle.BorderBrush = defaultDesig.BorderBrush;
                        borderStyle.BorderStyle = defaultDesig.BorderStyle;
                        borderStyle.Thickness = defaultDesig.Thickness;
                        borderStyle.ThicknessSize = defaultDesig.ThicknessSize;
                    }
                    if (style.TopBorder.Color != null)
                    {
                        itemPropertyExp.Border.TopBorder.BorderBrush = GetExpressionKey(style.TopBorder.Color);
                    }
                    if (style.TopBorder.Style != null)
                    {
                        itemPropertyExp.Border.TopBorder.BorderStyle = GetExpressionKey(style.TopBorder.Style);
                    }
                    if (style.TopBorder.Width != null)
                    {
                        borderStyle.ThicknessSize = style.TopBorder.Width;
                        itemPropertyExp.Border.TopBorder.Thickness = GetExpressionKey(style.TopBorder.Width.size);
                    }
                }
                if (style != null && style.LeftBorder != null)
                {
                    itemPropertyExp.Border.LeftBorder = new BorderExpProperties();
                    BorderExpProperties borderStyle = itemPropertyExp.Border.LeftBorder;
                    if (defaultDesig != null)
                    {
                        borderStyle.BorderBrush = defaultDesig.BorderBrush;
                        borderStyle.BorderStyle = defaultDesig.BorderStyle;
                        borderStyle.Thickness = defaultDesig.Thickness;
                        borderStyle.ThicknessSize = defaultDesig.ThicknessSize;
                    }
                    if (style.LeftBorder.Color != null)
                    {
                        itemPropertyExp.Border.LeftBorder.BorderBrush = GetExpressionKey(style.LeftBorder.Color);
                    }
                    if (style.LeftBorder.Style != null)
                    {
                        itemPropertyExp.Border.LeftBorder.BorderStyle = GetExpressionKey(style.LeftBorder.Style);
                    }
                    if (style.LeftBorder.Width != null)
                    {
                        borderStyle.ThicknessSize = style.LeftBorder.Width;
                        itemPropertyExp.Border.LeftBorder.Thickness = GetExpressionKey(style.LeftBorder.Width.size);
                    }
                }
                if (style.RightBorder != null)
                {
                    itemPropertyExp.Border.RightBorder = new BorderExpProperties();
                    BorderExpProperties borderStyle = itemPropertyExp.Border.RightBorder;
                    if (defaultDesig != null)
                    {
                        borderStyle.BorderBrush = defaultDesig.BorderBrush;
                        borderStyle.BorderStyle = defaultDesig.BorderStyle;
                        borderStyle.Thickness = defaultDesig.Thickness;
                        borderStyle.ThicknessSize = defaultDesig.ThicknessSize;
                    }
                    if (style.RightBorder.Color != null)
                    {
                        itemPropertyExp.Border.RightBorder.BorderBrush = GetExpressionKey(style.RightBorder.Color);
                    }
                    if (style.RightBorder.Style != null)
                    {
                        itemPropertyExp.Border.RightBorder.BorderStyle = GetExpressionKey(style.RightBorder.Style);
                    }
                    if (style.RightBorder.Width != null)
                    {
                        borderStyle.ThicknessSize = style.RightBorder.Width;
                        itemPropertyExp.Border.RightBorder.Thickness = GetExpressionKey(style.RightBorder.Width.size);
                    }
                }
            }
        }

        /// <summary>
        /// Folds all actions into one ReportActionInfoExp. BookmarkLink and Hyperlink are
        /// overwritten on each pass, so with several actions the last action's values remain.
        /// ReportName and Parameters change only for actions that have a Drillthrough. A
        /// drillthrough without parameters still gets an empty Parameters list.
        /// </summary>
        ReportActionInfoExp GetActionInfo(Actions actions)
        {            
            ReportActionInfoExp action = new ReportActionInfoExp();
            foreach (DOM.Action threeActions in actions)
            {
                action.BookmarkLink = GetExpressionKey(threeActions.BookmarkLink);
                action.Hyperlink = GetExpressionKey(threeActions.Hyperlink);
                if (threeActions.Drillthrough != null)
                {
                    action.ReportName = GetExpressionKey(threeActions.Drillthrough.ReportName);
                    action.Parameters = new List<ReportParameterExp>();
                    if (threeActions.Drillthrough.Parameters != null)
                    {
                        foreach (Parameter parameter in threeActions.Drillthrough.Parameters)
                        {
                            ReportParameterExp rParam = new ReportParameterExp();
                            // Name, Omit and Value are all stored as keys, so each can be an
                            // expression evaluated per instance.
                            rParam.Name = GetExpressionKey(parameter.Name);
                            rParam.Omit = GetExpressionKey(parameter.Omit);
                            rParam.Value = GetExpressionKey(parameter.Value);
                            action.Parameters.Add(rParam);
                        }
                    }
                }
            }
            return action;
        }

        /// <summary>
        /// Looks up the renderer extension registered for the item's Type. The definition is always
        /// created, but GenerateReportItemDefinition runs only when an extension is found.
        /// </summary>
        void Intialize(DOM.CustomReportItem criItem)
        {
            ICustomReportItem extension = ReportExtensionHelper.GetRendererExtensionObject(criItem.Type);
            // Built from the model's ReportItem, which is the same object Parse passed in as
            // criItem.
            CriModelDefinition = new Data.CustomReportItem((ReportItem as DOM.CustomReportItem));
            if (extension != null)
            {
                extension.GenerateReportItemDefinition(this.CriModelDefinition);
                extension = null;                
            }
        }

        /// <summary>
        /// Evaluates the item for one instance. It resets per-instance state and resolves Hidden,
        /// the parent toggle and the Bookmark. It evaluates the remaining properties only when the
        /// item is visible and not deferred by virtual evaluation. An exception is recorded as
        /// error information and does not propagate.
        /// </summary>
        public override void Evaluate()
        {
            try
            {                
                // An item that already carries errors skips evaluation. The return also skips the
                // SetErrorInformation call, the second base.Evaluate call and the FieldValues
                // cleanup after the catch.
                if (HasError(ErrorInformation))
                {
                    base.Evaluate();
                    return;
                }
                this.Model.ExpressionEngine.ReportItemName = this.ReportItem.Name;
                // Gives the shared engine a fresh FieldValues dictionary for this evaluation. It
                // is cleared and set to null at the end so its values do not carry over to the
                // next item evaluated.
                this.Model.ExpressionEngine.FieldValues = new Dictionary<string, object>();
                this.IsDrillAction = false;
                this.Model.ExpressionEngine.ReportItemModel = this;
                // Under any PageCreation setting other than Default, the size and evaluation
                // progress flags from an earlier pass are cleared before this evaluation.
                if (this.Model.PerformanceSetting != null && this.Model.PerformanceSetting.PageCreation != PageCreation.Default)
                {
                    this.IsUpdateSizeStarted = this.IsUpdateSizeCompleted = this.IsEvaluateCompleted = false;
                }
                // Ensures a Visibility object exists, so the evaluated Hidden text can be written
                // into the definition passed to the extension.
                if (this.CriModelDefinition.Visibility == null)
                {
                    this.CriModelDefinition.Visibility = new Visibility();
                }
                if (this.itemPropertyExp.Hidden != null)
                {
                    bool hidden;
                    // bool.TryParse leaves hidden false unless the evaluated text reads as a
                    // boolean, so unparsable text counts as not hidden.
                    bool.TryParse(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Hidden), out hidden);
                    this.Hidden = hidden;
                    this.CriModelDefinition.Visibility.Hidden = hidden.ToString();
                 }
                // A containing item with a parent toggle passes the toggle down and forces
                // KeepTogether. Without a container, a tablix parent's toggle is used only when
                // this item is a tablix child. Neither branch clears HasParentToggle.
                if (this.ContainerModel != null)
                {
                    if ((this.ContainerModel as ReportItemModeler).HasParentToggle)
                    {
                        this.HasParentToggle = this.KeepTogether = true;
                    }
                }
                else if (this.IsTablixChild && this.ParentModel is TablixModel && (this.ParentModel as TablixModel).HasParentToggle)
                {
                    this.HasParentToggle = this.KeepTogether = (this.ParentModel as TablixModel).HasParentToggle;
                }
                // The bookmark is evaluated, and UpdateBookmarkModel called, only when a bookmark
                // key exists.
                if (!string.IsNullOrEmpty(this.itemPropertyExp.Bookmark))
                {
                    this.Bookmark = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Bookmark);
                    UpdateBookmarkModel();
                }               
                if (!this.IsItemHidden())
                {
                    // Operator precedence makes this !EnableVirtualEvaluation || (!IsTablixChild
                    // && !IsTablixInnerChild). With virtual evaluation on, tablix children and
                    // inner children skip property evaluation here. In both cases that enter, the
                    // value computed for isEvaluateCall is false, so the extension call in
                    // EvaluateItemProperties runs.
                    if (!this.Model.EnableVirtualEvaluation || !this.IsTablixChild && !IsTablixInnerChild)
                    {
                        isEvaluateCall = this.Model.EnableVirtualEvaluation && (this.IsTablixChild || this.IsTablixInnerChild);
                        this.EvaluateItemProperties();
                        isEvaluateCall = false;
                    }
                }
                 base.Evaluate();
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    AddExceptionDetails(((ReportException)ex).ErrorInformation);
                }
                else
                {
                    ReportException reportException = ReportUtil.UpdateException(this.Model.CommonProperties, "RE0559", null, Name, null, null, null, ex.StackTrace, ex, null, null);
                    AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            // Reached after the try on both paths: when it completed and after a caught exception.
            // Only the early return for an existing error skips these lines.
            SetErrorInformation("RE0560");
            base.Evaluate();
            if (this.Model.ExpressionEngine.FieldValues != null)
            {
                this.Model.ExpressionEngine.FieldValues.Clear();
                this.Model.ExpressionEngine.FieldValues = null;
            }
        }

        /// <summary>
        /// Evaluates the border keys into ItemProperties.Border and creates a fresh BorderExpval on
        /// each call. Each thickness starts as its static PixelValue. When ThicknessSize is an
        /// expression, the evaluated text is parsed as a Size and its FloatValue replaces that
        /// value. Sides are not merged with the default here, because ParseBorder already copied
        /// the default values into them.
        /// </summary>
        public override void EvaluateItemBorder()
        {
            if (this.ItemProperties == null)
            {
                this.ItemProperties = new CustomItemExpVal();
            }
            this.ItemProperties.Border = new BorderExpval();
            
            if (this.itemPropertyExp.Border != null)
            {
                if (this.itemPropertyExp.Border.Default != null)
                {
                    this.ItemProperties.Border.Default = new BorderExpvalProperties();
                    if (this.itemPropertyExp.Border.Default.BorderBrush != null)
                    {
                        this.ItemProperties.Border.Default.BorderBrush = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.Default.BorderBrush);
                    }
                    if (this.itemPropertyExp.Border.Default.BorderStyle != null)
                    {
                        // ReportUtil.GetBorderStyles converts the evaluated style text into the
                        // border style value stored for rendering.
                        this.ItemProperties.Border.Default.BorderStyle =
                            ReportUtil.GetBorderStyles(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.Default.BorderStyle));
                    }
                    if (this.itemPropertyExp.Border.Default.ThicknessSize != null)
                    {
                        this.ItemProperties.Border.Default.Thickness = this.itemPropertyExp.Border.Default.ThicknessSize.PixelValue;
                        if (this.itemPropertyExp.Border.Default.ThicknessSize.IsExpression)
                        {
                            this.ItemProperties.Border.Default.Thickness = new Size(Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.Default.Thickness)).FloatValue;
                        }
                    }
                    CustomPropertyExpVal prop;
                    if (this.ItemProperties.CustomProperties != null && GetCustomPropertyObject("BORDER-RADIUS", this.ItemProperties.CustomProperties, out prop) && prop != null)
                    {
                        this.ItemProperties.Border.Default.BorderRadius = Convert.ToDouble(prop.Value);
                        prop = null;
                    }
                }
                // The side borders follow the same pattern as the default border, but they never
                // receive a border radius.
                if (this.itemPropertyExp.Border.BottomBorder != null)
                {
                    this.ItemProperties.Border.BottomBorder = new BorderExpvalProperties();
                    if (this.itemPropertyExp.Border.BottomBorder.BorderBrush != null)
                    {
                        this.ItemProperties.Border.BottomBorder.BorderBrush = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.BottomBorder.BorderBrush);
                    }
                    if (this.itemPropertyExp.Border.BottomBorder.BorderStyle != null)
                    {
                        this.ItemProperties.Border.BottomBorder.BorderStyle = ReportUtil.GetBorderStyles(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.BottomBorder.BorderStyle));
                    }
                    if (this.itemPropertyExp.Border.BottomBorder.ThicknessSize != null)
                    {
                        this.ItemProperties.Border.BottomBorder.Thickness = this.itemPropertyExp.Border.BottomBorder.ThicknessSize.PixelValue;
                        if (this.itemPropertyExp.Border.BottomBorder.ThicknessSize.IsExpression)
                        {
                            this.ItemProperties.Border.BottomBorder.Thickness = new Size(Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.BottomBorder.Thickness)).FloatValue;
                        }
                    }
                }
                if (this.itemPropertyExp.Border.TopBorder != null)
                {
                    this.ItemProperties.Border.TopBorder = new BorderExpvalProperties();
                    if (this.itemPropertyExp.Border.TopBorder.BorderBrush != null)
                    {
                        this.ItemProperties.Border.TopBorder.BorderBrush = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.TopBorder.BorderBrush);
                    }
                    if (this.itemPropertyExp.Border.TopBorder.BorderStyle != null)
                    {
                        this.ItemProperties.Border.TopBorder.BorderStyle = ReportUtil.GetBorderStyles(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.TopBorder.BorderStyle));
                    }
                    if (this.itemPropertyExp.Border.TopBorder.ThicknessSize != null)
                    {
                        this.ItemProperties.Border.TopBorder.Thickness = this.itemPropertyExp.Border.TopBorder.ThicknessSize.PixelValue;
                        if (this.itemPropertyExp.Border.TopBorder.ThicknessSize.IsExpression)
                        {
                            this.ItemProperties.Border.TopBorder.Thickness = new Size(Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.TopBorder.Thickness)).FloatValue;
                        }
                    }
                }
                if (this.itemPropertyExp.Border.LeftBorder != null)
                {
                    this.ItemProperties.Border.LeftBorder = new BorderExpvalProperties();
                    if (this.itemPropertyExp.Border.LeftBorder.BorderBrush != null)
                    {
                        this.ItemProperties.Border.LeftBorder.BorderBrush = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.LeftBorder.BorderBrush);
                    }
                    if (this.itemPropertyExp.Border.LeftBorder.BorderStyle != null)
                    {
                        this.ItemProperties.Border.LeftBorder.BorderStyle = ReportUtil.GetBorderStyles(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.LeftBorder.BorderStyle));
                    }
                    if (this.itemPropertyExp.Border.LeftBorder.ThicknessSize != null)
                    {
                        this.ItemProperties.Border.LeftBorder.Thickness = this.itemPropertyExp.Border.LeftBorder.ThicknessSize.PixelValue;
                        if (this.itemPropertyExp.Border.LeftBorder.ThicknessSize.IsExpression)
                        {
                            this.ItemProperties.Border.LeftBorder.Thickness = new Size(Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.LeftBorder.Thickness)).FloatValue;
                        }
                    }
                }
                if (this.itemPropertyExp.Border.RightBorder != null)
                {
                    this.ItemProperties.Border.RightBorder = new BorderExpvalProperties();
                    if (this.itemPropertyExp.Border.RightBorder.BorderBrush != null)
                    {
                        this.ItemProperties.Border.RightBorder.BorderBrush = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.RightBorder.BorderBrush);
                    }
                    if (this.itemPropertyExp.Border.RightBorder.BorderStyle != null)
                    {
                        this.ItemProperties.Border.RightBorder.BorderStyle = ReportUtil.GetBorderStyles(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.RightBorder.BorderStyle));
                    }
                    if (itemPropertyExp.Border.RightBorder.ThicknessSize != null)
                    {
                        this.ItemProperties.Border.RightBorder.Thickness = this.itemPropertyExp.Border.RightBorder.ThicknessSize.PixelValue;
                        if (this.itemPropertyExp.Border.RightBorder.ThicknessSize.IsExpression)
                        {
                            this.ItemProperties.Border.RightBorder.Thickness = new Size(Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Border.RightBorder.Thickness)).FloatValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Evaluates each stored key and writes the result to two places: a new ItemProperties for
        /// rendering and CriModelDefinition for the extension. Static sizes use PixelValue and are
        /// written back to the definition as pixel Size strings. The extension call comes last, so
        /// it sees the completed definition, and its generated image becomes ImageData.
        /// </summary>
        public override void EvaluateItemProperties()
        {
            this.ItemProperties = new CustomItemExpVal();
            this.ItemProperties.Hidden = this.Hidden;
            if (this.itemPropertyExp.CustomPropertiesExp != null)
            {
                this.ItemProperties.CustomProperties = new CustomPropertiesExpVal();
                // The definition's custom properties are cleared and rebuilt on each call.
                // Repeated evaluations therefore replace rather than append, and both names and
                // values in the definition are evaluated ones.
                if (this.CriModelDefinition.CustomProperties == null)
                {
                    this.CriModelDefinition.CustomProperties=new CustomProperties();
                }
                CriModelDefinition.CustomProperties.Clear();
                foreach (CustomPropertyExp customPropExp in this.itemPropertyExp.CustomPropertiesExp)
                {
                    CustomPropertyExpVal customProp = new CustomPropertyExpVal();
                    customProp.Name = Model.ExpressionEngine.GetEvalExpressionString(customPropExp.Name);
                    customProp.Value = Model.ExpressionEngine.GetEvalExpressionString(customPropExp.Value);
                    this.ItemProperties.CustomProperties.Add(customProp);
                    CriModelDefinition.CustomProperties.Add(new CustomProperty { Name = customProp.Name, Value = customProp.Value });
                }
            }
            if (!string.IsNullOrEmpty(this.itemPropertyExp.ToolTip))
            {
                // The evaluated tooltip goes to both ItemProperties and the definition only when a
                // tooltip key exists; otherwise the definition keeps its earlier tooltip.
                this.CriModelDefinition.ToolTip=this.ItemProperties.ToolTip = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.ToolTip);
                this.CriModelDefinition.ToolTip = this.ItemProperties.ToolTip;
            }
            // When this item has a ToggleItem, GetTextBoxModel is called with that item's name.
            if (!string.IsNullOrEmpty(this.ToggleItem))
            {
                GetTextBoxModel(this.ToggleItem);
            }
            // Ensures the definition has a Style, because the later write-backs for font,
            // alignment, direction, padding, background and color all assign into it.
            if (CriModelDefinition.Style == null)
            {
                CriModelDefinition.Style = new Style();
            }
            if (this.itemPropertyExp.Style != null)
            {
                this.ItemProperties.Style = new StyleExpval();
                
                if (this.itemPropertyExp.Style.Font.FontFamily != null)
                {
                    this.ItemProperties.Style.Font.FontFamily = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Style.Font.FontFamily);
                    CriModelDefinition.Style.FontFamily = ItemProperties.Style.Font.FontFamily;
                }
                // Example: a FontSizeValue whose pixel value is 16 is written back as new
                // Size("16px"). The definition thus carries the size in pixels whatever unit the
                // report used.
                if (this.itemPropertyExp.Style.Font.FontSizeValue != null)
                {
                    this.ItemProperties.Style.Font.FontSize = this.itemPropertyExp.Style.Font.FontSizeValue.PixelValue;
                    if (this.itemPropertyExp.Style.Font.FontSizeValue.IsExpression)
                    {
                        this.ItemProperties.Style.Font.FontSize = (new Size(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Style.Font.FontSize)).PixelValue);
                    }
                   
                    CriModelDefinition.Style.FontSize = new Size(ItemProperties.Style.Font.FontSize + "px");

                }
                // Language and Format are evaluated and copied to the definition even when their
                // keys are null.
                this.ItemProperties.Style.Language = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Style.Language);
                this.ItemProperties.Style.Format = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Style.Format);
                 
                CriModelDefinition.Style.Language = ItemProperties.Style.Language;
                CriModelDefinition.Style.Format = ItemProperties.Style.Format;
                if (this.itemPropertyExp.Style.Font.FontStyle != null)
                {
                    
                    // TryEnum converts the evaluated text to the enum, and the definition gets the
                    // enum value back as text through ToString.
                    this.ItemProperties.Style.Font.FontStyle = this.TryEnum<FontStyle>(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Style.Font.FontStyle)); 
                    CriModelDefinition.Style.FontStyle = ItemProperties.Style.Font.FontStyle.ToString();

                }
                if (this.itemPropertyExp.Style.Font.FontWeight != null)
                {

                    this.ItemProperties.Style.Font.FontWeight = this.TryEnum<FontWeight>(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Style.Font.FontWeight));
                    CriModelDefinition.Style.FontWeight = ItemProperties.Style.Font.FontWeight.ToString();
                }
                
                if (this.itemPropertyExp.Style.TextDecoration != null)
                {
                    this.ItemProperties.Style.TextDecoration = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Style.TextDecoration);
                    CriModelDefinition.Style.TextDecoration = ItemProperties.Style.TextDecoration;
                }                
                // TextColor goes only into ItemProperties; the definition's Color is set from the
                // separate Color key further down.
                this.ItemProperties.Style.TextColor = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Style.TextColor);
            }
            if (!string.IsNullOrEmpty(this.itemPropertyExp.DocumentMapLabel))
            {
                this.DocumentMapLabel = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.DocumentMapLabel);
            }                   
            if(!string.IsNullOrEmpty(this.itemPropertyExp.TextVerticalAlignment))
            {
                this.ItemProperties.VerticalAlignment =this.TryEnum<VerticalAlign>(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.TextVerticalAlignment));
                CriModelDefinition.Style.VerticalAlign = ItemProperties.VerticalAlignment.ToString();
            }
            if (this.itemPropertyExp.Direction != null)
            {
                this.ItemProperties.Direction = this.TryEnum<Direction>(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Direction));
                CriModelDefinition.Style.Direction = ItemProperties.Direction.ToString();
            }                       
            // Padding starts as a new ThicknessExpval on each call. Sides without a stored Size
            // keep its defaults and are not written to the definition.
            this.ItemProperties.Padding = new ThicknessExpval();
            if (this.itemPropertyExp.Padding != null && this.itemPropertyExp.Padding.TopSize !=null)
            {
                    this.ItemProperties.Padding.Top = this.itemPropertyExp.Padding.TopSize.PixelValue;
                    if (this.itemPropertyExp.Padding.TopSize.IsExpression)
                    {
                        this.ItemProperties.Padding.Top = (new Size(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Padding.Top)).PixelValue);
                    }
                // The padding side is written back as a pixel string built from the value above,
                // for example a top of 4 becomes new Size("4px").
                CriModelDefinition.Style.PaddingTop = new Size(ItemProperties.Padding.Top + "px");
            }
            if (this.itemPropertyExp.Padding != null && this.itemPropertyExp.Padding.LeftSize !=null)
            {
                    this.ItemProperties.Padding.Left = this.itemPropertyExp.Padding.LeftSize.PixelValue;
                    if (this.itemPropertyExp.Padding.LeftSize.IsExpression)
                    {
                        this.ItemProperties.Padding.Left = (new Size(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Padding.Left)).PixelValue);
                    }

                CriModelDefinition.Style.PaddingLeft = new Size(ItemProperties.Padding.Left + "px");

            }
            if (this.itemPropertyExp.Padding != null && this.itemPropertyExp.Padding.BottomSize !=null)
            {

                    this.ItemProperties.Padding.Bottom = (this.itemPropertyExp.Padding.BottomSize.PixelValue);
                    if (this.itemPropertyExp.Padding.BottomSize.IsExpression)
                    {
                        this.ItemProperties.Padding.Bottom = (new Size(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Padding.Bottom)).PixelValue);
                    }

                CriModelDefinition.Style.PaddingBottom = new Size(ItemProperties.Padding.Bottom + "px");

            }
            if (this.itemPropertyExp.Padding != null && this.itemPropertyExp.Padding.RightSize !=null)
            {
                
                    this.ItemProperties.Padding.Right = this.itemPropertyExp.Padding.RightSize.PixelValue;
                    if (this.itemPropertyExp.Padding.RightSize.IsExpression)
                    {
                        this.ItemProperties.Padding.Right = (new Size(this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Padding.Right)).PixelValue);
                    }
                CriModelDefinition.Style.PaddingRight = new Size(ItemProperties.Padding.Right + "px");

            }
            // Called after the custom properties are evaluated, which the BORDER-RADIUS lookup
            // inside needs. Border values go only into ItemProperties, not into the definition's
            // Style.
            this.EvaluateItemBorder();
            if (this.itemPropertyExp.BackGroundColor != null)
            {
                this.ItemProperties.BackGroundColor = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.BackGroundColor);
                CriModelDefinition.Style.BackgroundColor = ItemProperties.BackGroundColor;
            }
            if (this.itemPropertyExp.BackgroundImage != null)
            {
                this.ItemProperties.BackgroundImage = new ReportExpval();
                this.ItemProperties.BackgroundImage.ImageSource = this.itemPropertyExp.BackgroundImage.ImageSource;
                this.ItemProperties.BackgroundImage.ImageValue = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.BackgroundImage.ImageValue);
                // Only embedded images are validated by name through the model. Images from other
                // sources are copied to the definition without that validation.
                if (ItemProperties.BackgroundImage.ImageSource == Source.Embedded)
                {
                    this.Model.ValidateEmbeddedImage(this.ReportItem.Name, this.ItemProperties.BackgroundImage.ImageValue, null);
                }
                CriModelDefinition.Style.BackgroundImage = new BackgroundImage();
                CriModelDefinition.Style.BackgroundImage.Value = ItemProperties.BackgroundImage.ImageValue;
                CriModelDefinition.Style.BackgroundImage.Source = ItemProperties.BackgroundImage.ImageSource;

            }
            if (this.itemPropertyExp.Color != null)
            {
                this.ItemProperties.Color = this.Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.Color);
                CriModelDefinition.Style.Color = ItemProperties.Color;
            }                
            // GetActionInfoVal receives null when Parse found no actions.
            this.ItemProperties.ItemActionInfo = GetActionInfoVal(itemPropertyExp.ActionInfoExp);

            // Runs after all the write-backs above so the extension evaluates the finished
            // definition. The extension is looked up again by Type because Intialize does not keep
            // it.
            if (!isEvaluateCall)
            {
                ICustomReportItem extension = ReportExtensionHelper.GetRendererExtensionObject(CriModelDefinition.Type);
                if (extension != null)
                {
                    extension.EvaluateReportItemInstance(CriModelDefinition);
                    // ImageData is read from the definition's GeneratedReportItem after the
                    // extension has evaluated the instance.
                    ImageData = CriModelDefinition.GeneratedReportItem.ImageData;
                    extension = null;
                }
            }          
        }
               
        /// <summary>
        /// Creates a new model that receives this item's CriModelDefinition and itemPropertyExp,
        /// plus whatever UpdateModel transfers. Parse is not run again, so the copy evaluates from
        /// the same stored keys.
        /// </summary>
        public override IReportItemModeler GetModel()
        {            
            CustomReportItemModel cri = new CustomReportItemModel();
            cri.CriModelDefinition = this.CriModelDefinition;
            UpdateModel(cri);
            cri.itemPropertyExp = this.itemPropertyExp;
            return cri;
        }

        /// <summary>
        /// Drops references to the parsed keys, the evaluated values and ImageData before base
        /// cleanup. Because itemPropertyExp is set to null, the keys from Parse are gone after this
        /// call.
        /// </summary>
        public override void DisposeReportItemObj()
        {
            if (this.itemPropertyExp != null)
            {
                if (itemPropertyExp.Padding != null)
                {
                    itemPropertyExp.Padding.TopSize = null;
                    itemPropertyExp.Padding.LeftSize = null;
                    itemPropertyExp.Padding.BottomSize = null;
                    itemPropertyExp.Padding.RightSize = null;
                }

                if (itemPropertyExp.Border.Default != null)
                {
                    itemPropertyExp.Border.Default.ThicknessSize = null;
                    itemPropertyExp.Border.Default = null;
                }
                if (itemPropertyExp.Border.BottomBorder != null)
                {
                    itemPropertyExp.Border.BottomBorder.ThicknessSize = null;
                    itemPropertyExp.Border.BottomBorder = null;
                }
                if (itemPropertyExp.Border.TopBorder != null)
                {
                    itemPropertyExp.Border.TopBorder.ThicknessSize = null;
                    itemPropertyExp.Border.TopBorder = null;
                }
                if (itemPropertyExp.Border.LeftBorder != null)
                {
                    itemPropertyExp.Border.LeftBorder.ThicknessSize = null;
                    itemPropertyExp.Border.LeftBorder = null;
                }
                if (itemPropertyExp.Border.RightBorder != null)
                {
                    itemPropertyExp.Border.RightBorder.ThicknessSize = null;
                    itemPropertyExp.Border.RightBorder = null;
                }
                if (itemPropertyExp.ActionInfoExp != null)
                {
                    if (itemPropertyExp.ActionInfoExp.Parameters != null)
                    {
                        itemPropertyExp.ActionInfoExp.Parameters.Clear();
                        itemPropertyExp.ActionInfoExp.Parameters = null;
                    }
                    itemPropertyExp.ActionInfoExp = null;
                }
                itemPropertyExp = null;
            }
           
            if (ItemProperties != null)
            {
                ItemProperties.Padding = null;
                // UserSort is cleared only inside the ItemProperties check, so it stays set when
                // ItemProperties is already null.
                this.UserSort = null;
                if (ItemProperties.Border != null)
                {
                    ItemProperties.Border.Default = null;                   
                    ItemProperties.Border.BottomBorder = null;
                    ItemProperties.Border.TopBorder = null;
                    ItemProperties.Border.LeftBorder = null;
                    ItemProperties.Border.RightBorder = null;
                }
                if (ItemProperties.ItemActionInfo != null)
                {
                    if (ItemProperties.ItemActionInfo.Parameters != null)
                    {
                        ItemProperties.ItemActionInfo.Parameters.Clear();
                        ItemProperties.ItemActionInfo.Parameters = null;
                    }
                    ItemProperties.ItemActionInfo = null;
                }
                ItemProperties.Border = null;
                ItemProperties = null;
            }
            this.ImageData = null;
            base.DisposeReportItemObj();
        }

        /// <summary>
        /// Adds nothing to the base cleanup.
        /// </summary>
        public override void DisposeEvalObjects()
        {
             base.DisposeEvalObjects();
        }

        /// <summary>
        /// Reset to false at the start of each Evaluate; nothing here sets it to true.
        /// </summary>
        [JsonProperty]
        internal bool IsDrillAction
        {
            get;
            set;
        }

        /// <summary>
        /// No code here assigns a value; DisposeReportItemObj sets it to null.
        /// </summary>
        [JsonProperty]
        internal UserSort UserSort
        {
            get;
            set;
        }

        [JsonProperty]
        internal bool IsNoRowMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Normal-mode slices stored by UpdateHeight, one entry per page width at the item's full
        /// height. It is null when no entry was produced or when the base class handled the height.
        /// </summary>
        [JsonProperty]
        internal List<ReportPageInfo> PageSizes
        {
            get;
            set;
        }
        /// <summary>
        /// Column widths from UpdateWidth for Normal and Flow modes. Flow replaces them with a
        /// single full width, so the mode updated last decides which widths UpdateHeight uses
        /// outside Print.
        /// </summary>
        [JsonProperty]
        internal List<double> PageWidths
        {
            get;
            set;
        }
        /// <summary>
        /// Print-mode slices: for each vertical page the item spans, one entry per print page
        /// width.
        /// </summary>
        [JsonProperty]
        internal List<ReportPageInfo> PrintPageSizes
        {
            get;
            set;
        }
        /// <summary>
        /// Print column widths from UpdateWidth; their count is also stored as
        /// PrintPageColumnCount.
        /// </summary>
        [JsonProperty]
        internal List<double> PrintPageWidths
        {
            get;
            set;
        }
        /// <summary>
        /// Slices stored by UpdateHeight for any mode other than Print and Normal; GetPageInfo
        /// returns them for Flow.
        /// </summary>
        [JsonProperty]
        internal List<ReportPageInfo> FlowPageSizes
        {
            get;
            set;
        }

        /// <summary>
        /// Splits the item's actual height into page slices and pairs each slice with every page
        /// width from UpdateWidth. All three stored lists are cleared first, so none keeps stale
        /// slices when the base class handles the item. A NaN firstPageHeight means there is no
        /// first-page height to fill before the preferred height applies.
        /// </summary>
        public override bool UpdateHeight(double firstPageHeight, LayoutReportItemModel locationInfo, double preferredHeight, ReportItemViewMode itemViewMode)
        {
            FlowPageSizes = PageSizes = PrintPageSizes = null;
            if (base.UpdateHeight(firstPageHeight, locationInfo, preferredHeight, itemViewMode))
            {
                return true;
            }
            List<ReportPageInfo> pageSizes = new List<ReportPageInfo>();
            // Page widths must already be computed by UpdateWidth for the matching mode. The
            // chosen list decides how many entries each vertical slice produces.
            List<double> pageWidths = itemViewMode != ReportItemViewMode.Print ? this.PageWidths : this.PrintPageWidths;
            if (itemViewMode == ReportItemViewMode.Print)
            {
                double actualPreferredHeight = preferredHeight;
                bool isFirstPage = !double.IsNaN(firstPageHeight);
                double currentHeight = locationInfo.ActualHeight;
                // Inside the Print branch the first clause is always false. A single row at full
                // height is therefore produced only when a first-page height is given and the item
                // fits within it; otherwise the item is sliced, even without a first page.
                if ((itemViewMode != ReportItemViewMode.Print && (!isFirstPage || KeepTogether)) || (isFirstPage && currentHeight <= firstPageHeight))
                {
                    foreach (double pageWidth in pageWidths)
                        pageSizes.Add(new ReportPageInfo { Height = locationInfo.ActualHeight, Width = pageWidth });
                }
                else
                {
                    bool isHeightUpdated = false;
                    bool isFirstPageUpdated = !isFirstPage;
                    // Example: ActualHeight 250, firstPageHeight 100, preferredHeight 80 and two
                    // page widths give slices of 100, 80 and 70, which is six entries. With a NaN
                    // firstPageHeight the same height gives 80, 80, 80 and 10, which is eight
                    // entries.
                    while (!isHeightUpdated)
                    {
                        if (!isFirstPageUpdated)
                        {
                            foreach (double pageWidth in pageWidths)
                                pageSizes.Add(new ReportPageInfo { Height = firstPageHeight, Width = pageWidth });
                            currentHeight -= firstPageHeight;
                            isFirstPageUpdated = true;
                        }
                        else
                        {
                            // Later slices use preferredHeight; the last one takes only the height
                            // that remains.
                            double pageHeight = actualPreferredHeight;
                            if (currentHeight <= actualPreferredHeight)
                            {
                                isHeightUpdated = true;
                                pageHeight = currentHeight;
                            }
                            foreach (double pageWidth in pageWidths)
                                pageSizes.Add(new ReportPageInfo { Height = pageHeight, Width = pageWidth });
                            currentHeight -= actualPreferredHeight;
                        }
                    }
                }
            }
            else
            {
                foreach (double pageWidth in pageWidths)
                    pageSizes.Add(new ReportPageInfo { Height = locationInfo.ActualHeight, Width = pageWidth });
            }
            // TotalPages counts entries, which is slices multiplied by page widths. It is set
            // before an empty list is turned into null, so it can be zero.
            locationInfo.TotalPages = pageSizes.Count;
            if (pageSizes != null && pageSizes.Count == 0)
                pageSizes = null;
            // Print fills PrintPageSizes, Normal fills PageSizes, and any other mode fills
            // FlowPageSizes.
            if (itemViewMode == ReportItemViewMode.Print)
                PrintPageSizes = pageSizes;
            else if (itemViewMode == ReportItemViewMode.Normal)
                PageSizes = pageSizes;
            else
                FlowPageSizes = pageSizes;
            return true;
        }

        /// <summary>
        /// Sets ActualWidth to the item's Width and, outside Flow, splits it into page columns. A
        /// NaN firstPageWidth, or a width that fits on the first page, gives one column. Otherwise
        /// the first column is firstPageWidth, later ones are preferredWidth, and the last takes
        /// the rest. Example: Width 500, firstPageWidth 200 and preferredWidth 150 give 200, 150,
        /// 150. Unlike UpdateHeight, nothing is split when there is no first page.
        /// </summary>
        public override bool UpdateWidth(double firstPageWidth, LayoutReportItemModel locationInfo, double preferredWidth, ReportItemViewMode itemViewMode)
        {
            if (base.UpdateWidth(firstPageWidth, locationInfo, preferredWidth, itemViewMode))
            {
                return true;
            }
            locationInfo.ActualWidth = Width;
            if (itemViewMode != ReportItemViewMode.Flow)
            {
                double actualPreferredWidth = preferredWidth;
                bool isFirstPage = !double.IsNaN(firstPageWidth);
                List<double> pageWidths = new List<double>();
                double currentWidth = locationInfo.ActualWidth;
                if (!isFirstPage || ((isFirstPage && currentWidth <= firstPageWidth)))
                {
                    pageWidths.Add(currentWidth);
                }
                else
                {
                    bool isWidthUpdated = false;
                    bool isFirstPageUpdated = false;
                    while (!isWidthUpdated)
                    {
                        double pageWidth = actualPreferredWidth;
                        if (!isFirstPageUpdated)
                        {
                            pageWidth = firstPageWidth;
                            currentWidth -= firstPageWidth;
                            isFirstPageUpdated = true;
                        }
                        else
                        {
                            if (currentWidth <= actualPreferredWidth)
                            {
                                isWidthUpdated = true;
                                pageWidth = currentWidth;
                            }
                            currentWidth -= actualPreferredWidth;
                        }
                        pageWidths.Add(pageWidth);
                    }
                }
                // Normal mode writes PageWidths, while Print writes PrintPageWidths together with
                // its column count.
                if (itemViewMode != ReportItemViewMode.Print)
                    PageWidths = pageWidths;
                else
                {
                    PrintPageColumnCount = pageWidths.Count;
                    PrintPageWidths = pageWidths;
                }
            }
            else
            {
                // Flow keeps the whole width as one column in PageWidths.
                PageWidths = new List<double>() { locationInfo.ActualWidth };
            }
            return true;
        }

        /// <summary>
        /// Print widths come from this class; other modes defer to the base implementation.
        /// </summary>
        public override List<double> GetPageWidths(ReportItemViewMode updateMode)
        {
            if (updateMode == ReportItemViewMode.Print)
                return PrintPageWidths;
            return base.GetPageWidths(updateMode);
        }

        /// <summary>
        /// Any mode other than Flow and Normal returns the print slices.
        /// </summary>
        public override List<ReportPageInfo> GetPageInfo(ReportItemViewMode updateMode)
        {
            if (updateMode == ReportItemViewMode.Flow)
                return FlowPageSizes;
            else if (updateMode == ReportItemViewMode.Normal)
                return PageSizes;
            else
                return PrintPageSizes;
        }
    }
}
