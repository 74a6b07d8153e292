/*
 * Builds and evaluates the report model for a custom report item whose visual output comes from a
 * renderer extension chosen by the item's type. The constructor copies the item's geometry in
 * pixels and calls Parse, which turns the item's custom properties, style, padding, border,
 * bookmark, tooltip, visibility and actions into expression keys held in itemPropertyExp. Evaluate
 * then resolves those keys through the model's expression engine into ItemProperties, mirrors them
 * onto CriModelDefinition, and lets the extension render, which can leave images in ImageData.
 * UpdateSize and UpdateWidth must run before UpdateHeight, which reads the column widths they
 * store and turns the images into per-view page lists for GetPageInfo and GetCriImageData.
 */
#region DLLImports
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using BoldReports.RDL.Data;
using BoldReports.RDL.Layout;
using BoldReports.RDL.Exceptions;
using BoldReports.RDL.DOM;
using Syncfusion.XlsIO.Implementation.XmlSerialization;
using BoldReports.RDL.Interfaces.Web;
using Action = BoldReports.RDL.DOM.Action;
using Image = BoldReports.RDL.Data.Image;
using BoldReports.RDL.Internal;
using System.Windows.Media;
using Syncfusion.Windows.Shared;
#endregion

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Class CustomReportItemModel
    /// </summary>
    [JsonObject]
    internal class CustomReportItemModel : ReportItemModeler
    {
        #region properties
        /// <summary>
        /// Gets or sets the custom report item definition.
        /// </summary>
        /// <value>The criModelDefinition instance.</value>
        [JsonProperty]
        internal BoldReports.RDL.Data.CustomReportItem CriModelDefinition { get; set; }
        /// <summary>
        /// Gets or sets the expression value of ItemProperties
        /// </summary>
        /// <value>criPropertyExp instance.</value>
        [JsonProperty]
        private CustomItemExp itemPropertyExp = null;
        /// <summary>
        /// Gets or sets the Expression value of ItemProperties
        /// </summary>
        /// <value>The ItemProperties instance.</value>
        [JsonProperty]
        public CustomItemExpVal ItemProperties { get; set; }
        /// <summary>
        /// The flag represents is evaluate call.
        /// </summary>
        [JsonProperty]
        private bool isEvaluateCall = false;
        /// <summary>
        /// Gets or sets the page sizes for flow view
        /// </summary>
        /// <value>The PageSizes instance for flow report.</value>
        [JsonProperty]
        internal List<ReportPageInfo> FlowPageSizes { get; set; }
        /// <summary>
        /// Gets or sets the page sizes for normal view
        /// </summary>
        /// <value>The PageSizes instance for page report.</value>
        [JsonProperty]
        internal List<ReportPageInfo> PageSizes { get; set; }
        /// <summary>
        /// Gets or sets the collection of page width
        /// </summary>
        /// <value>The PageWidths instance.</value>
        [JsonProperty]
        internal List<double> PageWidths { get; set; }
        /// <summary>
        /// Gets or sets the page sizes for print view
        /// </summary>
        /// <value>The PrintPageSizes instance.</value>
        [JsonProperty]
        internal List<ReportPageInfo> PrintPageSizes { get; set; }
        /// <summary>
        /// Gets or sets the collection of page width
        /// </summary>
        /// <value>The PrintPageWidths instance.</value>
        [JsonProperty]
        internal List<double> PrintPageWidths { get; set; }
        /// <summary>
        /// Copied from the DOM item during Parse and serialized with the rest of the model.
        /// </summary>
        [JsonProperty]
        internal CustomData CustomData { get; set; }

        /// <summary>
        /// Reset to false at the start of every Evaluate call that passes the initial error check.
        /// </summary>
        [JsonProperty]
        internal bool IsDrillAction { get; set; }

        /// <summary>
        /// Released in DisposeReportItemObj, but only when ItemProperties is not null at that
        /// point.
        /// </summary>
        [JsonProperty]
        internal UserSort UserSort { get; set; }
        /// <summary>
        /// Gets or sets the list type of Image instance
        /// <see cref="Image"/>
        /// </summary>
        /// <value>The ImageData instance.</value>
        [JsonProperty]
        public List<Image> ImageData { get; set; }
        /// <summary>
        /// Gets or sets the list type of Image instance
        /// <see cref="Image"/>
        /// </summary>
        /// <value>The PrintPageImageDataCollection instance.</value>
        [JsonProperty]
        public List<Image> PrintPageImageDataCollection { get; set; }
        /// <summary>
        /// Gets or sets the value of ImageSizing
        /// </summary>
        /// <value>The ImageSizing instance.</value>
        [JsonProperty]
        public string ImageSizing { get; set; }

        ///<summary>
        /// Gets or sets a value indicating whether the isnorowmessage is occurred
        /// </summary>
        /// <value>
        /// <c>True</c>neNorowmessage is defined default None
        /// </value>
        [JsonProperty]
        internal bool IsNoRowMessage { get; set; }
        #endregion

        #region constructor

        /// <summary>
        /// Empty shell that GetModel fills with shared definition and expression state.
        /// </summary>
        internal CustomReportItemModel() { }
        /// <summary>
        /// Initializes a CustomReportItemModel instance with CustomReportItem model.
        /// </summary>
        internal CustomReportItemModel(ReportItem reportItem, ReportModel pageModel, bool isTablixChild, bool isKeepTogether)
        {
            // Any exception during setup or parsing is caught and recorded on the item, so
            // construction itself completes even when the custom item cannot be parsed.
            try
            {
                // Model, ReportItem and Name are assigned before Parse because Parse reads all
                // three.
                IsTablixChild = isTablixChild;
                ModelType = ModelType.CustomReportItemModel;
                Model = pageModel;
                ReportItem = reportItem;
                this.Name = reportItem.Name;

                // Each dimension is converted to pixels only when the DOM item defines it; an
                // undefined dimension keeps whatever value the base class holds.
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
                // The flag can only be raised here, never cleared; a false argument leaves the
                // inherited value alone.
                if (isKeepTogether)
                {
                    KeepTogether = true;
                }
                // Parse runs last so it sees the geometry, name and model context set above.
                Parse();
            }
            catch (Exception ex)
            {
                // A ReportException already carries its error information; any other exception is
                // wrapped under code RE0556 with the item name and stack trace before it is
                // recorded.
                if (ex is ReportException)
                    this.AddExceptionDetails((ex as ReportException).ErrorInformation);
                else
                {
                    // The original exception is passed along so the wrapped error keeps its
                    // details.
                    var reportException = ReportUtil.UpdateException(Model.CommonProperties, "RE0556", null, this.Name, null, null, null, ex.StackTrace, ex);
                    this.AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            // Runs after the try/catch, so it is reached on both the success and the failure path.
            SetErrorInformation("RE0555");
        }


        #endregion

        #region Parse
        /// <summary>
        /// Puts the text in place of each whole-word occurrence of me.value in value, then turns
        /// the result into an expression key. Example: value "=me.value * 2" and text
        /// "=Fields!Qty.Value" give "=Fields!Qty.Value * 2", since the text's leading "=" is
        /// dropped before it is inserted.
        /// </summary>
        private string GetRunExpressionKey(string value, string text)
        {
            // The lookbehind and lookahead stop a match inside a longer identifier such as
            // "xme.value"; the presence test is case-sensitive while the replacements ignore case.
            if (!string.IsNullOrEmpty(text) && value != null
                            && Regex.IsMatch(value, @"(?<![\w\d])me.value(?![\w\d])"))
            {
                // A text that is itself an expression loses its "=" so the substituted value stays
                // a single expression with one leading "=".
                if (text.StartsWith("="))
                    value = Regex.Replace(value, @"(?<![\w\d])me.value(?![\w\d])", text.Substring(1), RegexOptions.IgnoreCase);
                else
                    value = Regex.Replace(value, @"(?<![\w\d])me.value(?![\w\d])", text, RegexOptions.IgnoreCase);
            }
            // An empty or null text makes the value null whatever it held, so
            // Model.GetExpressionKey receives null in that case.
            if (string.IsNullOrEmpty(text))
                value = null;

            // The key, not the raw string, is what Evaluate later hands to the expression engine.
            return Model.GetExpressionKey(value);
        }
        /// <summary>
        /// Parse the reportItem of ReportItemModel.
        /// </summary>
        private void Parse()
        {
            // A report item of any other type yields null here, and the first member access below
            // then throws into the constructor's catch.
            BoldReports.RDL.DOM.CustomReportItem reportItem = this.ReportItem as BoldReports.RDL.DOM.CustomReportItem;
            // The expression engine is pointed at this item first so any expression work done
            // while parsing is attributed to it.
            Model.ExpressionEngine.ReportItemName = this.ReportItem.Name;
            Model.ExpressionEngine.ReportItemModel = this;
            // A fresh container collects every expression key made below; Evaluate,
            // EvaluateItemProperties and EvaluateItemBorder read from it later.
            itemPropertyExp = new CustomItemExp();

            //To Intialize custom report item.
            Intialize(reportItem);

            // A non-empty style key makes each style branch below run even when the DOM style
            // lacks that value, letting EvaluateStylePropValue supply the value from the key under
            // the named CSS-like property.
            String styleKey = this.Model.GetStyleKey(this.ReportItem.CustomProperties, true);
            // Passed through unchanged; it is not turned into expression keys.
            CustomData = reportItem.CustomData;

            //CustomProperties
            if (reportItem.CustomProperties != null)
            {
                // One expression entry is made per DOM property in order; properties with the same
                // name are not merged here.
                itemPropertyExp.CustomPropertiesExp = new CustomPropertiesExp();
                foreach (var customProperty in reportItem.CustomProperties)
                {
                    CustomPropertyExp criPropertyExp = new CustomPropertyExp();
                    criPropertyExp.Name = GetExpressionKey(customProperty.Name);
                    criPropertyExp.Value = GetExpressionKey(customProperty.Value);
                    itemPropertyExp.CustomPropertiesExp.Add(criPropertyExp);
                }
            }
            // The label key is stored only when a label exists, and EvaluateItemProperties checks
            // the same condition before evaluating it.
            if (!string.IsNullOrEmpty(reportItem.DocumentMapLabel))
                this.itemPropertyExp.DocumentMapLabel = GetExpressionKey(reportItem.DocumentMapLabel);
            // Called on every parse with whether a document map label is present, so the model can
            // adjust its on-demand processing.
            Model.UpdateOnDemandProcessLimitation(!string.IsNullOrEmpty(reportItem.DocumentMapLabel));

            //Bookmark
            this.itemPropertyExp.Bookmark = GetExpressionKey(reportItem.Bookmark);

            // When only a style key exists, an empty Style stands in for the missing DOM style so
            // the per-property lookups below have an object to read.
            if (reportItem.Style != null || !string.IsNullOrEmpty(styleKey))
            {
                Style tempStyle = reportItem.Style ?? new Style();
                // The raw Size objects are kept in the *Size members so EvaluateItemProperties can
                // use their pixel values directly; the string keys below are only evaluated when a
                // size is an expression.
                this.itemPropertyExp.Padding = new ThicknessExp();
                this.itemPropertyExp.Padding.TopSize = tempStyle.PaddingTop;
                this.itemPropertyExp.Padding.BottomSize = tempStyle.PaddingBottom;
                this.itemPropertyExp.Padding.LeftSize = tempStyle.PaddingLeft;
                this.itemPropertyExp.Padding.RightSize = tempStyle.PaddingRight;
                // Each padding side follows the same rule: a key is made when the DOM value is set
                // or a style key could supply it.
                if (!string.IsNullOrEmpty(tempStyle.PaddingTop.size) || !string.IsNullOrEmpty(styleKey))
                    this.itemPropertyExp.Padding.Top = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.PaddingTop.size, styleKey, "padding-top"));
                if (!string.IsNullOrEmpty(tempStyle.PaddingLeft.size) || !string.IsNullOrEmpty(styleKey))
                    this.itemPropertyExp.Padding.Left = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.PaddingLeft.size, styleKey, "padding-left"));
                if (!string.IsNullOrEmpty(tempStyle.PaddingBottom.size) || !string.IsNullOrEmpty(styleKey))
                    this.itemPropertyExp.Padding.Bottom = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.PaddingBottom.size, styleKey, "padding-bottom"));
                if (!string.IsNullOrEmpty(tempStyle.PaddingRight.size) || !string.IsNullOrEmpty(styleKey))
                    this.itemPropertyExp.Padding.Right = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.PaddingRight.size, styleKey, "padding-right"));
                // The color key is converted to an ARGB color string before it is stored.
                if (!string.IsNullOrEmpty(tempStyle.BackgroundColor) || !string.IsNullOrEmpty(styleKey))
                    this.itemPropertyExp.BackGroundColor = BoldReports.Base.Utils.ReportUtil.GetARGBColorString(GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.BackgroundColor, styleKey, "background-color")));
                // The background image is assembled in a temporary object and only attached when
                // it ends up with an image value key.
                if (tempStyle.BackgroundImage != null || !string.IsNullOrEmpty(styleKey))
                {
                    ReportExp backgroundImageExp = new ReportExp();
                    // The source string is resolved through the style key and converted to the
                    // Source enum with TryEnum.
                    if (tempStyle.BackgroundImage != null || !string.IsNullOrEmpty(styleKey))
                        backgroundImageExp.ImageSource = TryEnum<Source>(Model.EvaluateStylePropValue(tempStyle.BackgroundImage == null ? null : tempStyle.BackgroundImage.Source.ToString(), styleKey, "background-image-source"));
                    // The image value is the only part that goes through an expression key; format
                    // and repeat are stored as resolved strings.
                    if ((tempStyle.BackgroundImage != null && !string.IsNullOrEmpty(tempStyle.BackgroundImage.Value)) || !string.IsNullOrEmpty(styleKey))
                        backgroundImageExp.ImageValue = GetExpressionKey(this.Model.EvaluateStylePropValue(tempStyle.BackgroundImage == null ? null : tempStyle.BackgroundImage.Value, styleKey, "background-image-value"));
                    if ((tempStyle.BackgroundImage != null && !string.IsNullOrEmpty(tempStyle.BackgroundImage.MIMEType)) || !string.IsNullOrEmpty(styleKey))
                        backgroundImageExp.ImageFormat = Model.EvaluateStylePropValue(tempStyle.BackgroundImage == null ? null : tempStyle.BackgroundImage.MIMEType, styleKey, "background-image-mimetype");
                    if ((tempStyle.BackgroundImage != null && !string.IsNullOrEmpty(tempStyle.BackgroundImage.BackgroundRepeat)) || !string.IsNullOrEmpty(styleKey))
                        backgroundImageExp.BackgroundRepeat = Model.EvaluateStylePropValue(tempStyle.BackgroundImage == null ? null : tempStyle.BackgroundImage.BackgroundRepeat, styleKey, "background-repeat");
                    // Without an image value key the whole background image is dropped, even if
                    // source, format or repeat were found.
                    if (backgroundImageExp.ImageValue != null)
                    {
                        this.itemPropertyExp.BackgroundImage = backgroundImageExp;
                    }
                }
                // The color key is kept both here and as Style.TextColor below;
                // EvaluateItemProperties evaluates both copies separately.
                if (tempStyle.Color != null || !string.IsNullOrEmpty(styleKey))
                    this.itemPropertyExp.Color = this.GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.Color, styleKey, "color"));

                // Style is created whenever this block runs, so a non-null Style later means the
                // item had a DOM style or a style key.
                this.itemPropertyExp.Style = new StyleExp();
                // Format is read straight from the DOM style, so the style key has no effect on
                // it.
                this.itemPropertyExp.Style.Format = GetExpressionKey(tempStyle.Format);
                this.itemPropertyExp.Style.Language = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.Language, styleKey, "lang"));
                this.itemPropertyExp.Style.TextColor = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.Color, styleKey, "color"));
                this.itemPropertyExp.Style.Font.FontFamily = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.FontFamily, styleKey, "font-family"));
                this.itemPropertyExp.Style.Font.FontWeight = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.FontWeight, styleKey, "font-weight"));
                this.itemPropertyExp.Style.Font.FontStyle = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.FontStyle, styleKey, "font-style"));
                this.itemPropertyExp.TextVerticalAlignment = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.VerticalAlign, styleKey, "vertical-align"));
                // Direction is an enum on the DOM style, so its name string is what gets resolved
                // against the style key.
                this.itemPropertyExp.Direction = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.Direction.ToString(), styleKey, "direction"));
                // The font size Size object is kept so EvaluateItemProperties can use its pixel
                // value unless it is an expression.
                this.itemPropertyExp.Style.Font.FontSizeValue = tempStyle.FontSize;
                // Text decoration and font size get keys only when set or when a style key exists,
                // unlike the family, weight and style keys above, which are always made.
                if (!string.IsNullOrEmpty(tempStyle.TextDecoration) || !string.IsNullOrEmpty(styleKey))
                    this.itemPropertyExp.Style.TextDecoration = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.TextDecoration, styleKey, "text-decoration"));
                if (!string.IsNullOrEmpty(tempStyle.FontSize.size) || !string.IsNullOrEmpty(styleKey))
                    this.itemPropertyExp.Style.Font.FontSize = GetExpressionKey(Model.EvaluateStylePropValue(tempStyle.FontSize.size, styleKey, "font-size"));

				// Custom properties named FillColor, matched case-insensitively, have their value
				// key re-made and turned into an ARGB color string; this only happens inside the
				// style block.
				if (this.itemPropertyExp.CustomPropertiesExp != null)
				{
					foreach (var cusprop in this.itemPropertyExp.CustomPropertiesExp)
					{
						if (cusprop.Name.Equals("FillColor", StringComparison.OrdinalIgnoreCase))
							cusprop.Value = BoldReports.Base.Utils.ReportUtil.GetARGBColorString(GetExpressionKey(cusprop.Value)); 
					}
				}
			}

			// The border is built for every item, with or without a DOM style, from the item style
			// and the style key.
			this.itemPropertyExp.Border = GetBorderExp(reportItem.Style, styleKey);

            // The tooltip key is stored only for a non-empty tooltip; EvaluateItemProperties tests
            // the same condition.
            if (!string.IsNullOrEmpty(reportItem.ToolTip))
                this.itemPropertyExp.ToolTip = GetExpressionKey(reportItem.ToolTip);
            // The visibility is turned into a key for the hidden state that Evaluate resolves and
            // parses as a boolean.
            this.itemPropertyExp.Hidden = UpdateVisibility(reportItem.Visibility);
			//Action Info
			if (reportItem.ActionInfo != null && reportItem.ActionInfo.Actions.Any())
                this.itemPropertyExp.ActionInfoExp = GetActionInfo(reportItem.ActionInfo.Actions);
        }

        /// <summary>
        /// Folds all actions into a single expression object: each action overwrites the link
        /// fields, so when there are several actions the values from the last one are the ones
        /// kept.
        /// </summary>
        private ReportActionInfoExp GetActionInfo(Actions actions)
        {
            ReportActionInfoExp actionInfo = new ReportActionInfoExp();
            foreach (Action action in actions)
            {
                // Both link keys are assigned for every action, whether or not that action defines
                // them.
                actionInfo.BookmarkLink = this.GetExpressionKey(action.BookmarkLink);
                actionInfo.Hyperlink = this.GetExpressionKey(action.Hyperlink);
                if (action.Drillthrough != null)
                {
                    // A later drillthrough action replaces both the report name and the whole
                    // parameter list of an earlier one.
                    actionInfo.ReportName = this.GetExpressionKey(action.Drillthrough.ReportName);
                    // The parameter list is created even when the drillthrough has no parameters,
                    // leaving it empty rather than null.
                    actionInfo.Parameters = new List<ReportParameterExp>();
                    if (action.Drillthrough.Parameters != null)
                    {
                        foreach (Parameter parameter in action.Drillthrough.Parameters)
                        {
                            // Name, omit flag and value of each parameter become separate keys so
                            // each can be evaluated on its own.
                            ReportParameterExp param = new ReportParameterExp();
                            param.Name = this.GetExpressionKey(parameter.Name);
                            param.Omit = this.GetExpressionKey(parameter.Omit);
                            param.Value = this.GetExpressionKey(parameter.Value);
                            actionInfo.Parameters.Add(param);
                        }
                    }
                }
            }
            return actionInfo;
        }

        /// <summary>
        /// Looks up the renderer extension for the item's type, builds the data-side definition
        /// from the DOM item, attaches the report model to it and lets the extension fill in its
        /// definition.
        /// </summary>
        private void Intialize(BoldReports.RDL.DOM.CustomReportItem criItem)
        {
            // The extension object is obtained again in EvaluateItemProperties; nothing from this
            // lookup is kept.
            ICustomReportItem CriItemControl = ReportExtensionHelper.GetRendererExtensionObject(criItem.Type);
            this.CriModelDefinition = new BoldReports.RDL.Data.CustomReportItem(this.ReportItem as BoldReports.RDL.DOM.CustomReportItem);
            if (this.CriModelDefinition != null)
            {
                this.CriModelDefinition.Model = Model;
            }
            if (CriItemControl != null)
            {
                // The definition is generated once, at parse time; later evaluation only updates
                // its properties and style.
                CriItemControl.GenerateReportItemDefinition(CriModelDefinition);
                CriItemControl = null;
            }
        }
        #endregion

        #region override

        /// <summary>
        /// Evaluates this instance.
        /// </summary>
        public override void Evaluate()
        {
            // Errors raised while evaluating are caught and recorded on the item instead of being
            // thrown to the caller.
            try
            {
                // An item that already carries errors skips evaluation; it returns before
                // FieldValues is replaced, so the cleanup at the end of this method is not needed
                // on that path.
                if (HasError(ErrorInformation))
                {
                    base.Evaluate();
                    return;
                }
                Model.ExpressionEngine.ReportItemName = this.ReportItem.Name;
                // Each evaluation starts with an empty field value dictionary, which is cleared
                // and released at the end.
                Model.ExpressionEngine.FieldValues = new Dictionary<string, object>();
                IsDrillAction = false;
                Model.ExpressionEngine.ReportItemModel = this;
                // With a non-default page creation setting the size and evaluation flags are reset
                // so layout is recomputed after this evaluation.
                if (Model.PerformanceSetting != null && Model.PerformanceSetting.PageCreation != PageCreation.Default)
                {
                    this.IsUpdateSizeStarted = this.IsUpdateSizeCompleted = IsEvaluateCompleted = false;
                }
                // Visibility is made non-null before the hidden flag is written into it.
                if (this.CriModelDefinition.Visibility == null)
                {
                    this.CriModelDefinition.Visibility = new Visibility();
                }

                //Hidden
                if (this.itemPropertyExp.Hidden != null)
                {
                    // TryParse leaves false for anything other than "true" or "false" in any case,
                    // so an unparsable result shows the item; for example "True" hides it while
                    // "yes" does not.
                    bool hidden;
                    bool.TryParse(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Hidden), out hidden);
                    this.Hidden = hidden;
                    // The hidden state is mirrored onto the definition as the string "True" or
                    // "False".
                    this.CriModelDefinition.Visibility.Hidden = hidden.ToString();
                }

                //HasParentToggle
                if (ContainerModel != null)
                {
                    // A container with a parent toggle forces this item to keep together and to
                    // report a parent toggle; without a container, a tablix parent with a parent
                    // toggle has the same effect.
                    if ((ContainerModel as ReportItemModeler).HasParentToggle)
                        KeepTogether = HasParentToggle = true;
                }
                else if (IsTablixChild && ParentModel is TablixModel && (ParentModel as TablixModel).HasParentToggle)
                    KeepTogether = HasParentToggle = true;

                //Bookmark
                if (!string.IsNullOrEmpty(itemPropertyExp.Bookmark))
                {
                    // The bookmark is evaluated and registered only when a bookmark key exists.
                    Bookmark = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Bookmark);
                    UpdateBookmarkModel();
                }

                // Hidden items skip property evaluation and rendering entirely but still go
                // through base evaluation.
                if (!IsItemHidden())
                {
                    // With virtual evaluation enabled, items that are tablix children or inner
                    // children are not evaluated here.
                    if (!Model.EnableVirtualEvaluation || (!IsTablixChild && !IsTablixInnerChild))
                    {
                        // The flag is raised only for the duration of this call and reset
                        // afterwards so a later direct call to EvaluateItemProperties does not
                        // inherit it.
                        isEvaluateCall = Model.EnableVirtualEvaluation && (IsTablixChild || IsTablixInnerChild);
                        EvaluateItemProperties();
                        isEvaluateCall = false;
                    }
                }
                base.Evaluate();
            }
            catch (Exception ex)
            {
                // A ReportException already carries its error information; other exceptions are
                // wrapped under code RE0559.
                if (ex is ReportException)
                    this.AddExceptionDetails((ex as ReportException).ErrorInformation);
                else
                {
                    var reportException = ReportUtil.UpdateException(Model.CommonProperties, "RE0559", null, this.Name, null, null, null, ex.StackTrace, ex);
                    this.AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            // Reached after both a normal run and a caught exception.
            SetErrorInformation("RE0560");
            base.Evaluate();
            // The field values are cleared and released so the engine does not keep this item's
            // values once evaluation ends.
            if (Model.ExpressionEngine.FieldValues != null)
            {
                Model.ExpressionEngine.FieldValues.Clear();
                Model.ExpressionEngine.FieldValues = null;
            }
        }
        /// <summary>
        /// To evaluate the item border.
        /// </summary>
        public override void EvaluateItemBorder()
        {
            // ItemProperties is created only when missing; when called from EvaluateItemProperties
            // it already exists and is reused.
            if (this.ItemProperties == null)
            {
                this.ItemProperties = new CustomItemExpVal();
            }
            // The evaluated border is replaced on every call, discarding any earlier result.
            this.ItemProperties.Border = new BorderExpval();
            if (this.itemPropertyExp.Border != null)
            {
                // Each side is evaluated the same way: the brush as a string, the style mapped
                // through GetBorderStyles, and the thickness taken from the static size unless
                // that size is an expression.
                if (this.itemPropertyExp.Border.Default != null)
                {
                    this.ItemProperties.Border.Default = new BorderExpvalProperties();
                    if (this.itemPropertyExp.Border.Default.BorderBrush != null)
                    {
                        this.ItemProperties.Border.Default.BorderBrush = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.Default.BorderBrush);
                    }
                    if (this.itemPropertyExp.Border.Default.BorderStyle != null)
                    {
                        this.ItemProperties.Border.Default.BorderStyle = ReportUtil.GetBorderStyles(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.Default.BorderStyle));
                    }
                    if (this.itemPropertyExp.Border.Default.ThicknessSize != null)
                    {
                        // A static thickness uses the stored pixel value directly; an expression
                        // thickness is evaluated to a size string and parsed, and its FloatValue
                        // is used.
                        this.ItemProperties.Border.Default.Thickness = this.itemPropertyExp.Border.Default.ThicknessSize.PixelValue;
                        if (this.itemPropertyExp.Border.Default.ThicknessSize.IsExpression)
                            this.ItemProperties.Border.Default.Thickness = new Size(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.Default.Thickness)).FloatValue;
                    }
                    // A BORDER-RADIUS custom property only affects the default border; a value
                    // that cannot be converted to a number throws, and the catch in Evaluate
                    // records it.
                    if (this.ItemProperties.CustomProperties != null)
                    {
						CustomPropertyExpVal cusProp = null;
						if (GetCustomPropertyObject("BORDER-RADIUS", this.ItemProperties.CustomProperties, out cusProp))
						{
							if (cusProp != null)
							{
								this.ItemProperties.Border.Default.BorderRadius = Convert.ToDouble(cusProp.Value);
								cusProp = null;
							}
						}
					}
				}
                // The bottom, top, left and right sides repeat the default-border steps without
                // the radius lookup; a side absent at parse time stays null here.
                if (this.itemPropertyExp.Border.BottomBorder != null)
                {
                    this.ItemProperties.Border.BottomBorder = new BorderExpvalProperties();
                    if (this.itemPropertyExp.Border.BottomBorder.BorderBrush != null)
                    {
                        this.ItemProperties.Border.BottomBorder.BorderBrush = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.BottomBorder.BorderBrush);
                    }
                    if (this.itemPropertyExp.Border.BottomBorder.BorderStyle != null)
                    {
                        this.ItemProperties.Border.BottomBorder.BorderStyle = ReportUtil.GetBorderStyles(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.BottomBorder.BorderStyle));
                    }
                    if (this.itemPropertyExp.Border.BottomBorder.ThicknessSize != null)
                    {
                        this.ItemProperties.Border.BottomBorder.Thickness = this.itemPropertyExp.Border.BottomBorder.ThicknessSize.PixelValue;
                        if (this.itemPropertyExp.Border.BottomBorder.ThicknessSize.IsExpression)
                            this.ItemProperties.Border.BottomBorder.Thickness = new Size(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.BottomBorder.Thickness)).FloatValue;
                    }
                }
                if (this.itemPropertyExp.Border.TopBorder != null)
                {
                    this.ItemProperties.Border.TopBorder = new BorderExpvalProperties();
                    if (this.itemPropertyExp.Border.TopBorder.BorderBrush != null)
                    {
                        this.ItemProperties.Border.TopBorder.BorderBrush = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.TopBorder.BorderBrush);
                    }
                    if (this.itemPropertyExp.Border.TopBorder.BorderStyle != null)
                    {
                        this.ItemProperties.Border.TopBorder.BorderStyle = ReportUtil.GetBorderStyles(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.TopBorder.BorderStyle));
                    }
                    if (this.itemPropertyExp.Border.TopBorder.ThicknessSize != null)
                    {
                        this.ItemProperties.Border.TopBorder.Thickness = this.itemPropertyExp.Border.TopBorder.ThicknessSize.PixelValue;
                        if (this.itemPropertyExp.Border.TopBorder.ThicknessSize.IsExpression)
                            this.ItemProperties.Border.TopBorder.Thickness = new Size(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.TopBorder.Thickness)).FloatValue;
                    }
                }
                if (this.itemPropertyExp.Border.LeftBorder != null)
                {
                    this.ItemProperties.Border.LeftBorder = new BorderExpvalProperties();
                    if (this.itemPropertyExp.Border.LeftBorder.BorderBrush != null)
                    {
                        this.ItemProperties.Border.LeftBorder.BorderBrush = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.LeftBorder.BorderBrush);
                    }
                    if (this.itemPropertyExp.Border.LeftBorder.BorderStyle != null)
                    {
                        this.ItemProperties.Border.LeftBorder.BorderStyle = ReportUtil.GetBorderStyles(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.LeftBorder.BorderStyle));
                    }
                    if (this.itemPropertyExp.Border.LeftBorder.ThicknessSize != null)
                    {
                        this.ItemProperties.Border.LeftBorder.Thickness = this.itemPropertyExp.Border.LeftBorder.ThicknessSize.PixelValue;
                        if (this.itemPropertyExp.Border.LeftBorder.ThicknessSize.IsExpression)
                            this.ItemProperties.Border.LeftBorder.Thickness = new Size(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.LeftBorder.Thickness)).FloatValue;
                    }
                }
                if (this.itemPropertyExp.Border.RightBorder != null)
                {
                    this.ItemProperties.Border.RightBorder = new BorderExpvalProperties();
                    if (this.itemPropertyExp.Border.RightBorder.BorderBrush != null)
                    {
                        this.ItemProperties.Border.RightBorder.BorderBrush = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.RightBorder.BorderBrush);
                    }
                    if (this.itemPropertyExp.Border.RightBorder.BorderStyle != null)
                    {
                        this.ItemProperties.Border.RightBorder.BorderStyle = ReportUtil.GetBorderStyles(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.RightBorder.BorderStyle));
                    }
                    if (this.itemPropertyExp.Border.RightBorder.ThicknessSize != null)
                    {
                        this.ItemProperties.Border.RightBorder.Thickness = this.itemPropertyExp.Border.RightBorder.ThicknessSize.PixelValue;
                        if (this.itemPropertyExp.Border.RightBorder.ThicknessSize.IsExpression)
                            this.ItemProperties.Border.RightBorder.Thickness = new Size(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Border.RightBorder.Thickness)).FloatValue;
                    }
                }
            }
        }

        /// <summary>
        /// Collects the evaluation items through GetEvalItems and gives them a generated unique
        /// name when none was set.
        /// </summary>
        public override ReportItemEvaluationItems GetReportItemEvaluationItems()
        {
            ReportItemEvaluationItems reportEvalItem = new ReportItemEvaluationItems();
            GetEvalItems(reportEvalItem);
            // The generated fallback name always starts with "DataVisualEval".
            reportEvalItem.ItemName = !string.IsNullOrEmpty(reportEvalItem.ItemName) ? reportEvalItem.ItemName : ReportUtil.GetUniqueItemName("DataVisualEval");
            return reportEvalItem;
        }

        /// <summary>
        /// To evaluate item properties.
        /// </summary>
        public override void EvaluateItemProperties()
        {
            // ItemProperties is rebuilt on each call, with Hidden taken from the value Evaluate
            // just set.
            ItemProperties = new CustomItemExpVal();
            ItemProperties.Hidden = Hidden;
            bool isEditableItem = false;
            // Each evaluated custom property is added to ItemProperties and written into the
            // definition: a definition property with the exact same name, compared
            // case-sensitively, gets the new value, and any other is appended. For example "Color"
            // overwrites an existing "Color", while "color" is added as a second entry.
            if (this.itemPropertyExp.CustomPropertiesExp != null)
            {
                this.ItemProperties.CustomProperties = new CustomPropertiesExpVal();
                if (this.CriModelDefinition.CustomProperties == null)
                {
                    this.CriModelDefinition.CustomProperties = new CustomProperties();
                }
                foreach (var item in this.itemPropertyExp.CustomPropertiesExp)
                {
                    CustomPropertyExpVal expValue = new CustomPropertyExpVal();
                    expValue.Name = Model.ExpressionEngine.GetEvalExpressionString(item.Name);
                    expValue.Value = Model.ExpressionEngine.GetEvalExpressionString(item.Value);
                    // The sizing property name is matched case-insensitively; if it appears more
                    // than once, the last value wins.
                    if (expValue.Name.Equals("sizing", StringComparison.OrdinalIgnoreCase))
                        this.ImageSizing = expValue.Value;
                    this.ItemProperties.CustomProperties.Add(expValue);
                    bool isAdd = true;
                    for (var i = 0; i < this.CriModelDefinition.CustomProperties.Count; i++)
                    {
                        if (this.CriModelDefinition.CustomProperties[i].Name == expValue.Name)
                        {
                            this.CriModelDefinition.CustomProperties[i].Value = expValue.Value;
                            isAdd = false;
                            break;
                        }
                    }
                    if (isAdd)
                    {
                        this.CriModelDefinition.CustomProperties.Add(new CustomProperty() { Name = expValue.Name, Value = expValue.Value });
                    }
                    // CONTENTEDITABLE is matched case-insensitively; a null or unparsable value
                    // counts as false, and the last occurrence decides.
                    if (expValue.Name.Equals("CONTENTEDITABLE", StringComparison.OrdinalIgnoreCase))
                        isEditableItem = (expValue.Value != null && bool.TryParse(expValue.Value, out var isEditable) ? isEditable : false);
                }
            }
            // The evaluated tooltip is stored both on ItemProperties and on the definition.
            if (!string.IsNullOrEmpty(this.itemPropertyExp.ToolTip))
            {
                this.CriModelDefinition.ToolTip = this.ItemProperties.ToolTip = Model.ExpressionEngine.GetEvalExpressionString(this.itemPropertyExp.ToolTip);
                this.CriModelDefinition.ToolTip = this.ItemProperties.ToolTip;
            }
            // When a toggle item is named, its text box model is looked up through
            // GetTextBoxModel.
            if (!string.IsNullOrEmpty(this.ToggleItem))
                GetTextBoxModel(this.ToggleItem);

            // The definition needs a style object because every step below writes its evaluated
            // values into it.
            if (CriModelDefinition.Style == null)
            {
                CriModelDefinition.Style = new Style();
            }
            // Style values are evaluated only when Parse created a style expression.
            if (this.itemPropertyExp.Style != null)
            {
                this.ItemProperties.Style = new StyleExpval();
                if (this.itemPropertyExp.Style.Font.FontFamily != null)
                {
                    this.ItemProperties.Style.Font.FontFamily = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Style.Font.FontFamily);
                    CriModelDefinition.Style.FontFamily = ItemProperties.Style.Font.FontFamily;
                }
                // The font size comes from the static size in pixels unless it is an expression;
                // either way it is written back to the definition as a pixel string, so 16 becomes
                // "16px".
                if (itemPropertyExp.Style.Font.FontSizeValue != null)
                {
                    this.ItemProperties.Style.Font.FontSize = this.itemPropertyExp.Style.Font.FontSizeValue.PixelValue;
                    if (this.itemPropertyExp.Style.Font.FontSizeValue.IsExpression)
                        this.ItemProperties.Style.Font.FontSize = new Size(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Style.Font.FontSize)).PixelValue;
                    CriModelDefinition.Style.FontSize = new Size(this.ItemProperties.Style.Font.FontSize.ToString() + "px");
                }
                // Language and format are evaluated and mirrored without a null check on their
                // keys.
                this.ItemProperties.Style.Language = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Style.Language);
                this.ItemProperties.Style.Format = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Style.Format);

                CriModelDefinition.Style.Language = ItemProperties.Style.Language;
                CriModelDefinition.Style.Format = ItemProperties.Style.Format;

                // Font style and weight go through TryEnum, and the enum's name string is what the
                // definition receives.
                if (this.itemPropertyExp.Style.Font.FontStyle != null)
                {
                    this.ItemProperties.Style.Font.FontStyle = TryEnum<FontStyle>(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Style.Font.FontStyle));
                    CriModelDefinition.Style.FontStyle = ItemProperties.Style.Font.FontStyle.ToString();
                }
                if (this.itemPropertyExp.Style.Font.FontWeight != null)
                {
                    this.ItemProperties.Style.Font.FontWeight = TryEnum<FontWeight>(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Style.Font.FontWeight));
                    CriModelDefinition.Style.FontWeight = ItemProperties.Style.Font.FontWeight.ToString();
                }
                if (this.itemPropertyExp.Style.TextDecoration != null)
                {
                    this.ItemProperties.Style.TextDecoration = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Style.TextDecoration);
                    CriModelDefinition.Style.TextDecoration = ItemProperties.Style.TextDecoration;
                }
                // The text color is evaluated but not copied to the definition; the item-level
                // Color below is what the definition gets.
                this.ItemProperties.Style.TextColor = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Style.TextColor);
            }
            // The document map label is kept on the model itself rather than in ItemProperties.
            if (!string.IsNullOrEmpty(this.itemPropertyExp.DocumentMapLabel))
                this.DocumentMapLabel = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.DocumentMapLabel);
            // Vertical alignment and direction are converted to enums, and their names are
            // mirrored into the definition style.
            if (!string.IsNullOrEmpty(this.itemPropertyExp.TextVerticalAlignment))
            {
                this.ItemProperties.VerticalAlignment = TryEnum<VerticalAlign>(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.TextVerticalAlignment));
                CriModelDefinition.Style.VerticalAlign = ItemProperties.VerticalAlignment.ToString();
            }

            if (this.itemPropertyExp.Direction != null)
            {
                this.ItemProperties.Direction = TryEnum<Direction>(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Direction));
                CriModelDefinition.Style.Direction = ItemProperties.Direction.ToString();
            }

            // Padding is always created; each side present at parse time is resolved like the font
            // size and mirrored as a pixel string. For example an expression that evaluates to
            // "4px" gives a top padding of 4 and a definition value of "4px".
            this.ItemProperties.Padding = new ThicknessExpval();
            if (this.itemPropertyExp.Padding != null && this.itemPropertyExp.Padding.TopSize != null)
            {
                this.ItemProperties.Padding.Top = this.itemPropertyExp.Padding.TopSize.PixelValue;
                if (this.itemPropertyExp.Padding.TopSize.IsExpression)
                    this.ItemProperties.Padding.Top = new Size(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Padding.Top)).PixelValue;
                CriModelDefinition.Style.PaddingTop = new Size(this.ItemProperties.Padding.Top.ToString() + "px");
            }
            if (this.itemPropertyExp.Padding != null && this.itemPropertyExp.Padding.LeftSize != null)
            {
                this.ItemProperties.Padding.Left = this.itemPropertyExp.Padding.LeftSize.PixelValue;
                if (this.itemPropertyExp.Padding.LeftSize.IsExpression)
                    this.ItemProperties.Padding.Left = new Size(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Padding.Left)).PixelValue;
                CriModelDefinition.Style.PaddingLeft = new Size(this.ItemProperties.Padding.Left.ToString() + "px");
            }
            if (this.itemPropertyExp.Padding != null && this.itemPropertyExp.Padding.BottomSize != null)
            {
                this.ItemProperties.Padding.Bottom = this.itemPropertyExp.Padding.BottomSize.PixelValue;
                if (this.itemPropertyExp.Padding.BottomSize.IsExpression)
                    this.ItemProperties.Padding.Bottom = new Size(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Padding.Bottom)).PixelValue;
                CriModelDefinition.Style.PaddingBottom = new Size(this.ItemProperties.Padding.Bottom.ToString() + "px");
            }
            if (this.itemPropertyExp.Padding != null && this.itemPropertyExp.Padding.RightSize != null)
            {
                this.ItemProperties.Padding.Right = this.itemPropertyExp.Padding.RightSize.PixelValue;
                if (this.itemPropertyExp.Padding.RightSize.IsExpression)
                    this.ItemProperties.Padding.Right = new Size(Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Padding.Right)).PixelValue;
                CriModelDefinition.Style.PaddingRight = new Size(this.ItemProperties.Padding.Right.ToString() + "px");
            }
            // Border evaluation runs after ItemProperties exists, so EvaluateItemBorder reuses
            // this object and its custom properties.
            EvaluateItemBorder();
            // The background color is evaluated into ItemProperties only; the definition style
            // does not receive it.
            if (this.itemPropertyExp.BackGroundColor != null)
            {
                this.ItemProperties.BackGroundColor = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.BackGroundColor);
            }
            // The background image source is copied as parsed, its value is evaluated, and an
            // embedded image name is checked against the report's embedded images before the
            // definition gets a new BackgroundImage.
            if (this.itemPropertyExp.BackgroundImage != null)
            {
                ReportExpval expressionValue = new ReportExpval();
                this.ItemProperties.BackgroundImage = expressionValue;
                expressionValue.ImageSource = this.itemPropertyExp.BackgroundImage.ImageSource;
                expressionValue.ImageValue = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.BackgroundImage.ImageValue);
                if (expressionValue.ImageSource == Source.Embedded && expressionValue.ImageValue != null)
                {
                    Model.ValidateEmbeddedImage(ReportItem.Name, expressionValue.ImageValue.ToString());
                }
                CriModelDefinition.Style.BackgroundImage = new BackgroundImage();
                // A null evaluated value leaves the definition image value unset while the source
                // is still copied.
                if (ItemProperties.BackgroundImage.ImageValue != null)
                    CriModelDefinition.Style.BackgroundImage.Value = ItemProperties.BackgroundImage.ImageValue.ToString();
                CriModelDefinition.Style.BackgroundImage.Source = ItemProperties.BackgroundImage.ImageSource;
            }
            if (this.itemPropertyExp.Color != null)
            {
                this.ItemProperties.Color = Model.ExpressionEngine.GetEvalExpressionString(itemPropertyExp.Color);
                CriModelDefinition.Style.Color = ItemProperties.Color;
            }
            // Action information is resolved last from the expression built by GetActionInfo.
            this.ItemProperties.ItemActionInfo = GetActionInfoVal(this.itemPropertyExp.ActionInfoExp);

            // The editable-item lookup uses ItemName when set and falls back to Name.
            var itemName = string.IsNullOrEmpty(ItemName) ? Name : ItemName;
            // An editable item already registered in the model returns before rendering and before
            // AddEditableItems, so its existing image data is kept.
            if (isEditableItem && Model.EditableItemModel.ContainsKey(itemName))
                return;

            // The renderer extension runs only when no evaluation-only call is in progress.
            if (!isEvaluateCall)
            {
                ICustomReportItem CriItemControl = ReportExtensionHelper.GetRendererExtensionObject(CriModelDefinition.Type);
                if (CriItemControl != null)
                {
                    // A missing CommonProperties gives the extension a null logger.
                    CriItemControl.Logger = Model.CommonProperties?.Logger;
                    // FitToPageSize sizes the generated item to the page body: height minus top
                    // and bottom margins, header and footer; width minus left and right margins.
                    // For example a 1056 high page with 48 margins, a 96 header and a 48 footer
                    // gives 816, and an 816 wide page with 48 margins gives 720.
                    if (ImageSizing == "FitToPageSize")
                    {
                        double reportHeight = Model.Page.PageHeight.PixelValue - Model.Page.TopMargin.PixelValue - Model.Page.BottomMargin.PixelValue;
                        double reportWidth = Model.Page.PageWidth.PixelValue - Model.Page.LeftMargin.PixelValue - Model.Page.RightMargin.PixelValue;
                        if (Model.Page.PageFooter != null)
                            reportHeight -= Model.Page.PageFooter.Height.PixelValue;
                        if (Model.Page.PageHeader != null)
                            reportHeight -= Model.Page.PageHeader.Height.PixelValue;
                        CriModelDefinition.GeneratedReportItem.Height = new Size(reportHeight);
                        CriModelDefinition.GeneratedReportItem.Width = new Size(reportWidth);
                    }
                    // A renderer failure is recorded with its message only, and processing
                    // continues so any images already produced are still picked up.
                    try
                    {
                        CriItemControl.EvaluateReportItemInstance(CriModelDefinition);
                    }
                    catch (Exception ex)
                    {
                        var errorinfo = new BoldReports.Windows.ErrorInformation() { Message = ex.Message };
                        this.AddExceptionDetails(errorinfo);
                    }
                    HasVisualization = CriModelDefinition.HasVisualization;
                    // An image on the generated item takes precedence and is wrapped as a single
                    // image sized to the item; otherwise the extracted image list is assigned by
                    // reference. With neither, ImageData keeps whatever it held before.
                    if (CriModelDefinition.GeneratedReportItem != null && CriModelDefinition.GeneratedReportItem.ImageData != null)
                    {
                        ImageData = new List<Image>(1) { new Image(CriModelDefinition.GeneratedReportItem.ImageData, new Size(Width), new Size(Height)) };
                    }
                    else if (CriModelDefinition.ExtractedImages != null && CriModelDefinition.ExtractedImages.Count > 0)
                    {
                        ImageData = CriModelDefinition.ExtractedImages;
                    }
                    CriItemControl = null;
                    // Sizing adjustments apply to the first image only.
                    if (!string.IsNullOrEmpty(ImageSizing) && ImageData != null && ImageData.Count > 0)
                    {
                        Image image = ImageData[0];
                        if (ImageSizing == "FitProportional")
                        {
                            // FitProportional scales by the smaller of the two ratios so the image
                            // fits inside the item. For example a 200 by 100 item and a 400 by 400
                            // image give ratios 0.5 and 0.25, so the image becomes 100 by 100.
                            double widthRatio = Width / image.Width.PixelValue;
                            double heightRatio = Height / image.Height.PixelValue;
                            double scaleFactor = Math.Min(widthRatio, heightRatio);
                            image.Width = new Size(image.Width.PixelValue * scaleFactor);
                            image.Height = new Size(image.Height.PixelValue * scaleFactor);
                        }
                        else if (ImageSizing == "Fit")
                        {
                            // Fit stretches the image to exactly the item size, ignoring its
                            // aspect ratio.
                            image.Width = new Size(Width);
                            image.Height = new Size(Height);
                        }
                        // AutoSize inside a tablix or data bar is forced to the item size, so only
                        // an AutoSize item outside them keeps the image's own size for UpdateSize
                        // to use.
                        Model.GetParentModel(Name, out var isTablix, out var isChart, out var isDataBar);
                        if ((isTablix || isDataBar) && ImageSizing == "AutoSize")
                        {
                            image.Height = new Size(Height);
                            image.Width = new Size(Width);
                        }
                    }
                }
            }
            // Editable items are registered after rendering, once their image data is known.
            if (isEditableItem)
                AddEditableItems();
        }

        /// <summary>
        /// Gets the imagedata at specified page no
        /// </summary> 
        internal Image GetCriImageData(int pageNo, bool isPrintMode = false)
        {
            // Print mode reads the cropped per-page images when they exist and the full image list
            // otherwise.
            List<Image> imageList = isPrintMode && this.PrintPageImageDataCollection != null ? this.PrintPageImageDataCollection : ImageData;
            if (imageList != null && imageList.Count > 0)
            {
                // A page number outside the list falls back to the first image; for example with 3
                // images a pageNo of 5 returns image 0, and an empty or null list returns null.
                if (pageNo >= 0 && pageNo < imageList.Count)
                    return imageList[pageNo];
                return imageList[0];
            }
            return null;
        }

        /// <summary>
        /// Gets the instance of Report Item Modeler.
        /// </summary>
        /// <returns>Report Item Modeler model</returns>
        public override IReportItemModeler GetModel()
        {
            // The copy shares this instance's CriModelDefinition and itemPropertyExp objects
            // rather than getting new ones, while the base state is transferred by UpdateModel.
            CustomReportItemModel instance = new CustomReportItemModel();
            instance.CriModelDefinition = this.CriModelDefinition;
            UpdateModel(instance);
            instance.itemPropertyExp = this.itemPropertyExp;
            return instance;

        }

        /// <summary>
        /// To dispose the report item object
        /// </summary>
        public override void DisposeReportItemObj()
        {
            // Size objects are cleared before each side or action object is detached, then the
            // whole expression container is released.
            if (itemPropertyExp != null)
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

            //Evaluate Instance object clear
            if (ItemProperties != null)
            {
                // The evaluated padding, borders and action parameters are detached before
                // ItemProperties itself is released.
                ItemProperties.Padding = null;

                UserSort = null;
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
            // Image lists and the sizing mode are released whether or not any expression or
            // evaluated state existed, and base cleanup runs last.
            ImageData = null;
            PrintPageImageDataCollection = null;
            ImageSizing = null;
            base.DisposeReportItemObj();
        }

        /// <summary>
        /// Holds no evaluation objects of its own beyond those the base releases.
        /// </summary>
        public override void DisposeEvalObjects()
        {
            base.DisposeEvalObjects();
        }

        /// <summary>
        /// When the base reports the size as handled, this method returns true without touching the
        /// actual size.
        /// </summary>
        public override bool UpdateSize()
        {
            if (base.UpdateSize())
            {
                return true;
            }
            if (ImageData != null && ImageData.Count > 0)
            {
                // AutoSize and FitToPageSize take the first image's size, rounded through
                // GetRoundValue; any other mode, or no images, keeps the designed height and
                // width.
                if (ImageSizing == "AutoSize" || ImageSizing == "FitToPageSize")
                {
                    ActualHeight = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, ImageData[0].Height.PixelValue);
                    ActualWidth = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, ImageData[0].Width.PixelValue);
                }
                else
                {
                    ActualHeight = Height;
                    ActualWidth = Width;
                }
            }
            else
            {
                ActualHeight = Height;
                ActualWidth = Width;
            }
            // Returns true on every path.
            return true;
        }

        /// <summary>
        /// The page list for the requested view is cleared first, so a base call that reports the
        /// height as handled leaves it null.
        /// </summary>
        public override bool UpdateHeight(double firstPageHeight, LayoutReportItemModel locationInfo, double preferredHeight, ReportItemViewMode itemViewMode)
        {
            switch (itemViewMode)
            {
                case ReportItemViewMode.Flow:
                    FlowPageSizes = null;
                    break;
                case ReportItemViewMode.Normal:
                    PageSizes = null;
                    break;
                case ReportItemViewMode.Print:
                    PrintPageSizes = null;
                    break;
            }
            if (base.UpdateHeight(firstPageHeight, locationInfo, preferredHeight, itemViewMode))
            {
                return true;
            }
            var pageInfo = new List<ReportPageInfo>();
            locationInfo.ActualHeight = 0;
            // Normal view uses PageWidths and every other view uses PrintPageWidths; only the
            // print branch below reads them.
            var columnWidths = itemViewMode == ReportItemViewMode.Normal ? PageWidths : PrintPageWidths;
            if (ImageData != null && ImageData.Count > 0)
            {
                if (itemViewMode == ReportItemViewMode.Print)
                {
                    // In print view an AutoSize item that is taller than the page or split across
                    // more than one column is cropped: the first image's first slice uses the
                    // first page height and every other slice uses the preferred height, and the
                    // pieces are appended in order.
                    if (ImageSizing == "AutoSize" && (this.ActualHeight > preferredHeight || (columnWidths != null && columnWidths.Count > 1)))
                    {
                        PrintPageImageDataCollection = new List<Image>();
                        for (int index = 0; index < ImageData.Count; index++)
                        {
                            List<Image> croppedImgList = BoldReports.RDL.Internal.ReportUtil.GetCroppedImageList(ImageData[index], columnWidths, (index < 1) ? (int)firstPageHeight : (int)preferredHeight, (int)preferredHeight);
                            if (croppedImgList != null)
                            {
                                PrintPageImageDataCollection.AddRange(croppedImgList);
                            }
                        }
                    }
                    // The total height is the image count times the item's actual height, rounded
                    // before it is used as the remaining height.
                    locationInfo.ActualHeight = ImageData.Count * this.ActualHeight;
                    locationInfo.ActualHeight = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, locationInfo.ActualHeight, 0);
                    var currentPageHeight = preferredHeight;
                    var previousItemActualHeight = locationInfo.ActualHeight;
                    var isTotalHeightAssigned = false;
                    bool isColumnSplitted = false;
                    int imageIndex = 0;
                    Image image = null;
                    // The cropped pieces are paged when they exist; otherwise the uncropped images
                    // are.
                    var CriImageDataList = PrintPageImageDataCollection != null ? PrintPageImageDataCollection : ImageData;
                    // The first pass adds one page per column for the first page, using the full
                    // remaining height when it fits on that page. Later passes add one page per
                    // column at the piece heights and stop after the pass in which the remaining
                    // height fits on a page. For example, with one column, a total of 1500, a
                    // first page of 600, a page height of 1000 and pieces 600 and 900 high, the
                    // pages are 600 and 900.
                    while (!isTotalHeightAssigned)
                    {
                        if (!isColumnSplitted)
                        {
                            foreach (double columnWidth in columnWidths)
                            {
                                image = imageIndex < CriImageDataList.Count ? CriImageDataList[imageIndex] : null;
                                if (image != null)
                                {
                                    pageInfo.Add(new ReportPageInfo
                                    {
                                        Height = firstPageHeight < previousItemActualHeight ? image.Height.PixelValue : previousItemActualHeight,
                                        Width = columnWidth,
                                    });
                                    imageIndex++;
                                }
                            }
                            // Only the last image placed in the pass is subtracted from the
                            // remaining height.
                            if ((previousItemActualHeight > firstPageHeight) && image != null)
                            {
                                previousItemActualHeight -= image.Height.PixelValue;
                            }
                            else
                            {
                                isTotalHeightAssigned = true;
                            }
                            isColumnSplitted = true;
                        }
                        else
                        {
                            // The stop flag is set before the pass's pages are added, so the pass
                            // that fits still contributes its pages.
                            if (previousItemActualHeight <= currentPageHeight)
                            {
                                isTotalHeightAssigned = true;
                            }
                            foreach (double columnWidth in columnWidths)
                            {
                                image = imageIndex < CriImageDataList.Count ? CriImageDataList[imageIndex] : null;
                                if (image != null)
                                {
                                    pageInfo.Add(new ReportPageInfo
                                    {
                                        Height = image.Height.PixelValue,
                                        Width = columnWidth,
                                    });
                                    imageIndex++;
                                }
                            }
                            if (image != null)
                                previousItemActualHeight -= image.Height.PixelValue;
                        }
                    }
                }
                else
                {
                    // Normal view adds one page per image at the item's actual height and width;
                    // flow view adds a single page with the summed, rounded height. For example 3
                    // images of height 200 give three pages of 200 in normal view and one page of
                    // 600 in flow view.
                    for (int index = 0, imgCount = ImageData.Count; index < imgCount; index++)
                    {
                        locationInfo.ActualHeight += this.ActualHeight;
                        if (itemViewMode != ReportItemViewMode.Flow)
                        {
                            pageInfo.Add(new ReportPageInfo
                            {
                                Height = this.ActualHeight,
                                Width = locationInfo.ActualWidth,
                            });
                        }
                    }
                    locationInfo.ActualHeight = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, locationInfo.ActualHeight);
                    if (itemViewMode == ReportItemViewMode.Flow)
                    {
                        pageInfo.Add(new ReportPageInfo
                        {
                            Height = locationInfo.ActualHeight,
                            Width = locationInfo.ActualWidth,
                        });
                    }
                }
            }
            else
            {
                // Without images the item takes one page at its designed size.
                locationInfo.ActualHeight = this.Height;
                pageInfo.Add(new ReportPageInfo()
                {
                    Height = this.Height,
                    Width = this.Width
                });
            }
            // The page count is taken before an empty list is turned into null, so zero pages
            // gives a count of 0 and a null list.
            locationInfo.TotalPages = pageInfo.Count;
            if (pageInfo != null && pageInfo.Count == 0)
            {
                pageInfo = null;
            }
            // The result is stored per view so GetPageInfo returns the list for the view that was
            // laid out.
            switch (itemViewMode)
            {
                case ReportItemViewMode.Flow:
                    FlowPageSizes = pageInfo;
                    break;
                case ReportItemViewMode.Normal:
                    PageSizes = pageInfo;
                    break;
                case ReportItemViewMode.Print:
                    PrintPageSizes = pageInfo;
                    break;
            }
            return true;
        }

        /// <summary>
        /// When the base reports the width as handled, no column widths are computed here.
        /// </summary>
        public override bool UpdateWidth(double firstPageWidth, LayoutReportItemModel locationInfo, double preferredWidth, ReportItemViewMode itemViewMode)
        {
            if (base.UpdateWidth(firstPageWidth, locationInfo, preferredWidth, itemViewMode))
            {
                return true;
            }
            // The width set by UpdateSize is the starting point for the column split.
            locationInfo.ActualWidth = ActualWidth;

            if (itemViewMode != ReportItemViewMode.Flow)
            {
                var currentPageWidth = preferredWidth;
                // A NaN first page width means the item is not split, so it takes a single column
                // at its full width.
                var isSplitted = !double.IsNaN(firstPageWidth);
                List<double> columnWidths = new List<double>();
                double previousItemActualWidth = locationInfo.ActualWidth;
                if (!isSplitted || (isSplitted && previousItemActualWidth <= firstPageWidth))
                {
                    columnWidths.Add(previousItemActualWidth);
                }
                else
                {
                    // The first column takes the first page width, middle columns take the full
                    // page width, and the last takes the remainder. For example a width of 1800, a
                    // first page width of 500 and a page width of 800 give columns 500, 800 and
                    // 500.
                    var isColumnSplitted = false;
                    var isTotalWidthAssigned = false;
                    while (!isTotalWidthAssigned)
                    {
                        var columnWidth = currentPageWidth;
                        if (!isColumnSplitted)
                        {
                            columnWidth = firstPageWidth;
                            previousItemActualWidth -= firstPageWidth;
                            isColumnSplitted = true;
                        }
                        else
                        {
                            if (previousItemActualWidth <= currentPageWidth)
                            {
                                isTotalWidthAssigned = true;
                                columnWidth = previousItemActualWidth;
                            }
                            previousItemActualWidth -= currentPageWidth;
                        }
                        columnWidths.Add(columnWidth);
                    }
                }
				// Inside this branch only Normal and Print remain; print view also records its
				// column count, which UpdateHeight uses through PrintPageWidths.
				if (itemViewMode != ReportItemViewMode.Print)
                    PageWidths = columnWidths;
                else
                {
                    this.PrintPageColumnCount = columnWidths.Count;
                    PrintPageWidths = columnWidths;
                }
            }
            else
            {
                // Flow view always uses a single column at the actual width.
                PageWidths = new List<double>() { locationInfo.ActualWidth };
            }
            return true;
        }

        /// <summary>
        /// Print view returns the widths computed by UpdateWidth; other views defer to the base
        /// implementation.
        /// </summary>
        public override List<double> GetPageWidths(ReportItemViewMode updateMode)
        {
            if (updateMode == ReportItemViewMode.Print)
                return PrintPageWidths;
            return base.GetPageWidths(updateMode);
        }

        /// <summary>
        /// The default branch returns the print list for Print and for any view not named above.
        /// </summary>
        public override List<ReportPageInfo> GetPageInfo(ReportItemViewMode updateMode)
        {
            switch (updateMode)
            {
                case ReportItemViewMode.Flow:
                    return FlowPageSizes;
                case ReportItemViewMode.Normal:
                    return PageSizes;
                default:
                    return PrintPageSizes;
            }
        }

        #endregion

    }
}
