/*
 * Builds and evaluates the model of a report text box in two stages. The constructor's Parse turns
 * the text box definition into a TextboxItemExp of expression keys, resolving each run's style by
 * falling back from run to paragraph to text box. Evaluate then reads those keys back through the
 * expression engine into TextBoxProperties and ParaExpval, the evaluated paragraphs and runs.
 * Layout methods measure the evaluated text with System.Drawing to grow or shrink the box and to
 * set its vertical alignment. GetModel copies a model and hands the same TextBoxExp to the copy,
 * so state kept there, such as the last text used to hide duplicates, is shared between copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.RDL.Layout;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Represents the model of a text box: its paragraphs evaluated into text runs, its style and its interactivity.
    /// </summary>
    [JsonObject]
    internal class TextboxModel : ReportItemModeler
    {
        #region Properties

        /// <summary>
        /// Expression keys built once by Parse and read by every evaluation; GetModel passes this
        /// same instance to each copy.
        /// </summary>
        [JsonProperty]
        internal TextboxItemExp TextBoxExp { get; set; }

        /// <summary>
        /// Evaluated properties of the text box, created by EvaluateItemProperties or, if still
        /// null, by EvaluateItemBorder.
        /// </summary>
        [JsonProperty]
        public ReportItemExpval TextBoxProperties { get; set; }

        /// <summary>
        /// Evaluated paragraphs, rebuilt as a new list on each call to EvaluateParagraph.
        /// </summary>
        [JsonProperty]
        public List<ParagraphExpval> ParaExpval { get; set; }

        /// <summary>
        /// Paragraphs shown on a page; UpdateSplitText sets this to the same list as ParaExpval.
        /// </summary>
        [JsonProperty]
        public List<ParagraphExpval> SplitParaExpVal { get; set; }

        [JsonProperty]
        public ThicknessExpval SplitPadding { get; set; }

        [JsonProperty]
        public bool IsMultiSplit { get; set; }

        /// <summary>
        /// Top offset set by UpdateVerticalAlign; zero when the text is top-aligned or does not
        /// fit.
        /// </summary>
        [JsonProperty]
        public double VerticalPadding { get; set; }

        [JsonProperty]
        public bool IsNoRowMessage { get; set; }

        [JsonProperty]
        public bool HasUserSort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a text run of the text box holds an expression.
        /// </summary>
        [JsonProperty]
        public bool hasExpression { get; set; }

        /// <summary>
        /// Gets or sets the text of all the runs of the text box.
        /// </summary>
        [JsonProperty]
        public string TotalRunText { get; set; }

        [JsonProperty]
        internal List<ReportPageInfo> PageSizes { get; set; }

        [JsonProperty]
        internal List<ReportPageInfo> PrintPageSizes { get; set; }

        #endregion

        #region Constructor

        internal TextboxModel()
        {
        }

        /// <summary>
        /// Copies the position and size in pixels, with 0 for any missing measure, then parses the
        /// text box; any failure is recorded on the model instead of being thrown.
        /// </summary>
        internal TextboxModel(ReportItem reportItem, ReportModel pageModel, bool isTablixChild, bool isKeepTogether)
        {
            try
            {
                this.IsTablixChild = isTablixChild;
                this.ModelType = ModelType.TextBoxModel;
                this.Model = pageModel;
                this.ReportItem = reportItem;
                this.Name = this.ItemName = reportItem.Name;
                this.Top = reportItem.Top != null ? reportItem.Top.PixelValue : 0;
                this.Left = reportItem.Left != null ? reportItem.Left.PixelValue : 0;
                this.Width = reportItem.Width != null ? reportItem.Width.PixelValue : 0;
                this.Height = reportItem.Height != null ? reportItem.Height.PixelValue : 0;
                this.Parse(reportItem as TextBox, isKeepTogether);
            }
            catch (Exception ex)
            {
                // A ReportException already carries its error details; any other exception is
                // wrapped with code RE0556 and the item name.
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
            // Runs whether or not parsing failed.
            this.SetErrorInformation("RE0555");
        }

        /// <summary>
        /// Creates the text box that shows the no-rows message of a data region or a subreport in its place.
        /// </summary>
        /// <param name="owner">The data region or subreport.</param>
        /// <param name="message">The no-rows message, a text or an expression.</param>
        /// <param name="pageModel">The report model.</param>
        /// <param name="isTablixChild">Whether the owner is in a cell of a data region.</param>
        /// <returns>The text box model, marked as a no-rows message.</returns>
        internal static TextboxModel GetNoRowsMessageModel(ReportItem owner, string message, ReportModel pageModel, bool isTablixChild)
        {
            // Wraps the message in a single run of a single paragraph, so the message is the only
            // text of the new text box.
            TextRun textRun = new TextRun();
            textRun.Value = message;
            Paragraph paragraph = new Paragraph();
            paragraph.TextRuns = new TextRuns();
            paragraph.TextRuns.Add(textRun);
            TextBox textBox = new TextBox();
            // The suffix keeps the generated name apart from the owner's name, e.g. owner "Table1"
            // gives "Table1_NoRowsMessage".
            textBox.Name = owner.Name + "_NoRowsMessage";
            textBox.Top = owner.Top;
            textBox.Left = owner.Left;
            textBox.Width = owner.Width;
            textBox.Height = owner.Height;
            // The box takes the owner's position, size and style, and CanGrow is forced on so a
            // long message can grow the box.
            textBox.Style = owner.Style;
            textBox.CanGrow = true;
            textBox.Paragraphs = new Paragraphs();
            textBox.Paragraphs.Add(paragraph);
            // No keep-together flag is passed, so KeepTogether comes only from the new text box's
            // own setting.
            TextboxModel textboxModel = new TextboxModel(textBox, pageModel, isTablixChild, false);
            textboxModel.IsNoRowMessage = true;
            return textboxModel;
        }

        #endregion

        #region Parsing

        private void Parse(TextBox textBox, bool isKeepTogether)
        {
            // Sets the item name on the shared expression engine before any expression key of this
            // text box is created.
            this.Model.ExpressionEngine.ReportItemName = textBox.Name;
            this.CanGrow = textBox.CanGrow;
            this.CanShrink = textBox.CanShrink;
            // Keep-together holds if either the caller asks for it or the text box sets it.
            this.KeepTogether = isKeepTogether || textBox.KeepTogether;
            this.HasUserSort = textBox.UserSort != null;

            TextboxItemExp exp = new TextboxItemExp();
            this.TextBoxExp = exp;
            exp.Hidden = this.UpdateVisibility(textBox.Visibility);
            exp.Bookmark = GetExpressionKey(textBox.Bookmark);
            exp.DocumentMapLabel = GetExpressionKey(textBox.DocumentMapLabel);
            // Passes whether a document map label is defined.
            Model.UpdateOnDemandProcessLimitation(!string.IsNullOrEmpty(textBox.DocumentMapLabel));
            exp.ToolTip = GetExpressionKey(textBox.ToolTip);
            exp.ActionInfo = GetActionInfo(textBox.ActionInfo);
            exp.CustomProperties = GetCustomPropertiesExp(textBox.CustomProperties);
            exp.HideDuplicates = textBox.HideDuplicates;
            // The initial toggle state is read only when the text box has a toggle image.
            if (textBox.ToggleImage != null)
            {
                exp.InitialToggleState = GetExpressionKey(textBox.ToggleImage.InitialState);
            }

            Style style = textBox.Style;
            if (style != null)
            {
                exp.Border = GetBorderExp(style);
                // Keeps each padding Size as defined; a key is added below only for sides whose
                // size is an expression, and EvaluatePadding later picks the key or the fixed
                // size.
                exp.Padding = new ThicknessExp()
                {
                    TopSize = style.PaddingTop,
                    LeftSize = style.PaddingLeft,
                    RightSize = style.PaddingRight,
                    BottomSize = style.PaddingBottom
                };
                if (style.PaddingTop != null && style.PaddingTop.IsExpression)
                {
                    exp.Padding.Top = GetExpressionKey(style.PaddingTop.size);
                }
                if (style.PaddingLeft != null && style.PaddingLeft.IsExpression)
                {
                    exp.Padding.Left = GetExpressionKey(style.PaddingLeft.size);
                }
                if (style.PaddingRight != null && style.PaddingRight.IsExpression)
                {
                    exp.Padding.Right = GetExpressionKey(style.PaddingRight.size);
                }
                if (style.PaddingBottom != null && style.PaddingBottom.IsExpression)
                {
                    exp.Padding.Bottom = GetExpressionKey(style.PaddingBottom.size);
                }
                exp.BackgroundColor = GetExpressionKey(style.BackgroundColor);
                exp.Color = GetExpressionKey(style.Color);
                exp.VerticalAlign = GetExpressionKey(style.VerticalAlign);
                exp.WritingMode = GetExpressionKey(style.WritingMode);
                exp.Direction = GetExpressionKey(style.Direction);
                if (style.BackgroundImage != null)
                {
                    exp.BackgroundImage = new ReportExp()
                    {
                        ImageSource = style.BackgroundImage.Source,
                        ImageValue = GetExpressionKey(style.BackgroundImage.Value)
                    };
                    exp.BackgroundImageFormat = style.BackgroundImage.MIMEType;
                    exp.BackgroundRepeat = style.BackgroundImage.BackgroundRepeat;
                }
            }

            // Paragraphs are parsed in order, each given the text box style as the last fallback
            // for its runs.
            if (textBox.Paragraphs != null)
            {
                foreach (Paragraph paragraph in textBox.Paragraphs)
                {
                    exp.Paragraphs.Add(this.ParseParagraph(paragraph, style));
                }
            }
        }

        private ParagraphExp ParseParagraph(Paragraph paragraph, Style textBoxStyle)
        {
            Style style = paragraph.Style;
            // TextAlign and LineHeight fall back from the paragraph style to the text box style;
            // indents, spacing and list settings come from the paragraph alone.
            ParagraphExp paragraphExp = new ParagraphExp()
            {
                LeftIndent = paragraph.LeftIndent,
                RightIndent = paragraph.RightIndent,
                HangingIndent = paragraph.HangingIndent,
                SpaceBefore = paragraph.SpaceBefore,
                SpaceAfter = paragraph.SpaceAfter,
                ListLevel = paragraph.ListLevel,
                ListStyle = TryEnum<ListStyle>(paragraph.ListStyle),
                TextAlign = GetExpressionKey(GetStyleValue(s => s.TextAlign, style, textBoxStyle)),
                LineHeight = style != null && style.LineHeight != null ? style.LineHeight : textBoxStyle != null ? textBoxStyle.LineHeight : null
            };

            if (paragraph.TextRuns != null)
            {
                foreach (TextRun textRun in paragraph.TextRuns)
                {
                    // Fallback order for each style value, from the run itself to its paragraph to
                    // the text box; e.g. run Color empty, paragraph "Red" and text box "Blue" give
                    // "Red".
                    Style[] styles = new Style[] { textRun.Style, style, textBoxStyle };
                    TextRunExp runExp = new TextRunExp();
                    runExp.Value = GetExpressionKey(textRun.Value);
                    runExp.IsMarkup = textRun.MarkupType == MarkupType.HTML;
                    runExp.ActionInfo = GetActionInfo(textRun.ActionInfo);
                    runExp.Style = new StyleExp();
                    runExp.Style.Format = GetExpressionKey(GetStyleValue(s => s.Format, styles));
                    runExp.Style.Language = GetExpressionKey(GetStyleValue(s => s.Language, styles));
                    runExp.Style.TextColor = GetExpressionKey(GetStyleValue(s => s.Color, styles));
                    runExp.Style.TextDecoration = GetExpressionKey(GetStyleValue(s => s.TextDecoration, styles));
                    runExp.Style.Font.FontFamily = GetExpressionKey(GetStyleValue(s => s.FontFamily, styles));
                    runExp.Style.Font.FontStyle = GetExpressionKey(GetStyleValue(s => s.FontStyle, styles));
                    runExp.Style.Font.FontWeight = GetExpressionKey(GetStyleValue(s => s.FontWeight, styles));
                    // Font size is taken from the first style with a non-null Size, not from a
                    // non-empty string, and kept as a Size so a fixed value can be used without
                    // evaluation.
                    runExp.Style.Font.FontSizeValue = styles.Where(s => s != null && s.FontSize != null).Select(s => s.FontSize).FirstOrDefault();
                    // Only an expression-valued size gets a key; EvaluateStyle evaluates it into a
                    // new Size.
                    if (runExp.Style.Font.FontSizeValue != null && runExp.Style.Font.FontSizeValue.IsExpression)
                    {
                        runExp.Style.Font.FontSize = GetExpressionKey(runExp.Style.Font.FontSizeValue.size);
                    }
                    // Marks the model as holding an expression when any run's trimmed value begins
                    // with "=", e.g. " =Fields!Name.Value".
                    if (!string.IsNullOrEmpty(textRun.Value) && textRun.Value.Trim().StartsWith("="))
                    {
                        this.hasExpression = true;
                    }
                    paragraphExp.Runs.Add(runExp);
                }
            }
            return paragraphExp;
        }

        private static string GetStyleValue(Func<Style, string> property, params Style[] styles)
        {
            // Returns the property of the first style that is not null and has a non-empty value
            // for it, or null when none has.
            return styles.Where(style => style != null && !string.IsNullOrEmpty(property(style))).Select(property).FirstOrDefault();
        }

        #endregion

        #region Evaluation

        public override void Evaluate()
        {
            try
            {
                // A model with parse errors skips its own evaluation and only runs the base
                // evaluation.
                if (HasError(ErrorInformation))
                {
                    base.Evaluate();
                    return;
                }
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                this.Model.ExpressionEngine.ReportItemModel = this;
                // Hidden is false when no visibility expression was parsed.
                this.Hidden = this.TextBoxExp.Hidden != null && this.TryParse<bool>(GetEvalExpressionString(this.TextBoxExp.Hidden));
                // A toggled container, or a toggled parent data region for a cell item, also
                // forces keep-together on this text box.
                if (this.ContainerModel != null && (this.ContainerModel as ReportItemModeler).HasParentToggle)
                {
                    this.HasParentToggle = this.KeepTogether = true;
                }
                else if (this.IsTablixChild && this.ParentModel is TablixModel && (this.ParentModel as TablixModel).HasParentToggle)
                {
                    this.HasParentToggle = this.KeepTogether = true;
                }
                // The bookmark is evaluated and registered only when a bookmark expression exists.
                if (!string.IsNullOrEmpty(this.TextBoxExp.Bookmark))
                {
                    this.Bookmark = GetEvalExpressionString(this.TextBoxExp.Bookmark);
                    UpdateBookmarkModel();
                }
                if (!string.IsNullOrEmpty(this.TextBoxExp.DocumentMapLabel))
                {
                    this.DocumentMapLabel = GetEvalExpressionString(this.TextBoxExp.DocumentMapLabel);
                    // An empty evaluated label adds no document map entry.
                    if (!string.IsNullOrEmpty(this.DocumentMapLabel))
                    {
                        UpdateDocumentMapModel();
                    }
                }
                // Item properties are evaluated here only for a visible item, and under virtual
                // evaluation only when it is neither a data region cell nor nested within one.
                if (!this.IsItemHidden() && (!this.Model.EnableVirtualEvaluation || (!this.IsTablixChild && !this.IsTablixInnerChild)))
                {
                    this.EvaluateItemProperties();
                }
            }
            catch (Exception ex)
            {
                // Same error handling as the constructor, with code RE0559 for unexpected
                // exceptions.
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
            // Runs whether or not evaluation failed, before the base evaluation.
            SetErrorInformation("RE0560");
            base.Evaluate();
        }

        public override void EvaluateItemProperties()
        {
            TextboxItemExp exp = this.TextBoxExp;
            this.TextBoxProperties = new ReportItemExpval();
            this.TextBoxProperties.Hidden = this.Hidden;
            this.TextBoxProperties.CanGrow = this.CanGrow;
            this.TextBoxProperties.CanShrink = this.CanShrink;
            // Must run before the duplicate check below, which compares the TotalRunText this call
            // sets.
            this.EvaluateParagraph(true);

            this.TextBoxProperties.ToolTip = GetEvalExpressionString(exp.ToolTip);
            this.TextBoxProperties.ItemActionInfo = GetActionInfoVal(exp.ActionInfo);
            this.TextBoxProperties.CustomProperties = GetCustomPropertiesEval(exp.CustomProperties);
            CustomPropertyExpVal toggleHidden;
            // A TOGGLEHIDDEN custom property, when present and not null, sets ToggleHidden from
            // its value.
            if (GetCustomPropertyObject("TOGGLEHIDDEN", this.TextBoxProperties.CustomProperties, out toggleHidden) && toggleHidden != null)
            {
                this.TextBoxProperties.ToggleHidden = TryParse<bool>(toggleHidden.Value);
            }
            this.TextBoxProperties.InitialToggleState = exp.InitialToggleState != null && TryParse<bool>(GetEvalExpressionString(exp.InitialToggleState));
            // The whole text box counts as markup when any run of any paragraph is HTML.
            this.TextBoxProperties.IsMarkup = exp.Paragraphs.Any(paragraph => paragraph.Runs.Any(run => run.IsMarkup));

            this.EvaluateItemBorder();
            this.TextBoxProperties.Padding = this.EvaluatePadding(exp.Padding);
            this.TextBoxProperties.BackGroundColor = GetEvalExpressionString(exp.BackgroundColor);
            this.TextBoxProperties.Color = GetEvalExpressionString(exp.Color);
            this.TextBoxProperties.VerticalAlignment = TryEnum<VerticalAlign>(GetEvalExpressionString(exp.VerticalAlign));
            this.TextBoxProperties.WritingMode = GetEvalExpressionString(exp.WritingMode);
            this.TextBoxProperties.Direction = TryEnum<Direction>(GetEvalExpressionString(exp.Direction));
            if (exp.BackgroundImage != null)
            {
                ReportExpval image = new ReportExpval();
                image.ImageSource = exp.BackgroundImage.ImageSource;
                image.ImageValue = GetEvalExpressionString(exp.BackgroundImage.ImageValue);
                image.ImageFormat = exp.BackgroundImageFormat;
                image.BackgroundRepeat = exp.BackgroundRepeat;
                // Embedded images are checked by name against the report's images.
                if (image.ImageSource == Source.Embedded)
                {
                    this.Model.ValidateEmbeddedImage(this.Name, image.ImageValue, null);
                }
                this.TextBoxProperties.BackgroundImage = image;
            }

            // TextBoxExp is shared by the copies made for each row, so PreviousText holds the text
            // of the last evaluated copy; e.g. rows "A", "A", "B" give HideDuplicate false, true,
            // false.
            if (!string.IsNullOrEmpty(exp.HideDuplicates))
            {
                this.TextBoxProperties.HideDuplicate = string.Equals(exp.PreviousText, this.TotalRunText);
                exp.PreviousText = this.TotalRunText;
            }
            if (!string.IsNullOrEmpty(this.ToggleItem))
            {
                GetTextBoxModel(this.ToggleItem);
            }
        }

        public override void EvaluateItemBorder()
        {
            // Creates the properties object when this is called before EvaluateItemProperties.
            if (this.TextBoxProperties == null)
            {
                this.TextBoxProperties = new ReportItemExpval();
            }
            this.TextBoxProperties.Border = GetBorderEval(this.TextBoxExp.Border);
        }

        /// <summary>
        /// Evaluates the paragraphs of the text box into text runs.
        /// </summary>
        /// <param name="evaluateStyle">Whether the font, color and decoration of the runs are evaluated too.</param>
        public void EvaluateParagraph(bool evaluateStyle)
        {
            // Also collects the text of all runs so TotalRunText holds their concatenation.
            this.ParaExpval = new List<ParagraphExpval>();
            System.Text.StringBuilder totalText = new System.Text.StringBuilder();
            foreach (ParagraphExp paragraphExp in this.TextBoxExp.Paragraphs)
            {
                ParagraphExpval paragraph = new ParagraphExpval();
                paragraph.TextAlignment = GetEvalExpressionString(paragraphExp.TextAlign);
                paragraph.LeftIndent = paragraphExp.LeftIndent != null ? paragraphExp.LeftIndent.PixelValue : 0;
                paragraph.RightIndent = paragraphExp.RightIndent != null ? paragraphExp.RightIndent.PixelValue : 0;
                paragraph.HangingIndent = paragraphExp.HangingIndent != null ? paragraphExp.HangingIndent.PixelValue : 0;
                paragraph.SpaceBefore = paragraphExp.SpaceBefore != null ? paragraphExp.SpaceBefore.PixelValue : 0;
                paragraph.SpaceAfter = paragraphExp.SpaceAfter != null ? paragraphExp.SpaceAfter.PixelValue : 0;
                paragraph.LineHeight = paragraphExp.LineHeight != null ? paragraphExp.LineHeight.PixelValue : 0;
                paragraph.ListStyle = paragraphExp.ListStyle;
                paragraph.ListLevel = paragraphExp.ListLevel;

                foreach (TextRunExp runExp in paragraphExp.Runs)
                {
                    // Field results are unwrapped to their raw value before they are typed and
                    // formatted.
                    object value = GetEvalExpression(runExp.Value);
                    if (value is ReportFieldValue)
                    {
                        value = (value as ReportFieldValue).Value;
                    }
                    TextRunExpval run = new TextRunExpval();
                    run.RunText = value;
                    run.IsMarkup = runExp.IsMarkup;
                    // Only these seven numeric types count as numbers; any other value, including
                    // null, does not.
                    run.IsNumber = value != null && (value is int || value is long || value is short || value is double || value is float || value is decimal || value is byte);
                    run.Style = this.EvaluateStyle(runExp.Style, evaluateStyle);
                    // Null stays null and a string is used as is; any other value is formatted
                    // with the run's evaluated Format and Language.
                    run.Text = value == null ? null : value is string ? (string)value : this.Model.ExpressionEngine.GetFormattedText(value, run.Style.Format, run.Style.Language);
                    run.ActionInfoExpVal = GetActionInfoVal(runExp.ActionInfo);
                    // A null run text appends nothing, so TotalRunText is empty rather than null
                    // for a box without text.
                    totalText.Append(run.Text);
                    paragraph.Runs.Add(run);
                }
                this.ParaExpval.Add(paragraph);
            }
            this.TotalRunText = totalText.ToString();
        }

        /// <summary>
        /// Format and Language are always evaluated since the run text depends on them; the rest
        /// only when evaluateStyle is true.
        /// </summary>
        private StyleExpval EvaluateStyle(StyleExp styleExp, bool evaluateStyle)
        {
            StyleExpval style = new StyleExpval();
            style.Format = GetEvalExpressionString(styleExp.Format);
            style.Language = GetEvalExpressionString(styleExp.Language);
            if (evaluateStyle)
            {
                style.TextColor = GetEvalExpressionString(styleExp.TextColor);
                style.TextDecoration = GetEvalExpressionString(styleExp.TextDecoration);
                style.Font.FontFamily = GetEvalExpressionString(styleExp.Font.FontFamily);
                style.Font.FontStyle = TryEnum<FontStyle>(GetEvalExpressionString(styleExp.Font.FontStyle));
                style.Font.FontWeight = TryEnum<FontWeight>(GetEvalExpressionString(styleExp.Font.FontWeight));
                // A run without a font size defaults to 10pt in pixels; an expression size is
                // replaced below by the evaluated string, e.g. "12pt".
                style.Font.FontSize = styleExp.Font.FontSizeValue != null ? styleExp.Font.FontSizeValue.PixelValue : new Size("10pt").PixelValue;
                if (styleExp.Font.FontSizeValue != null && styleExp.Font.FontSizeValue.IsExpression)
                {
                    style.Font.FontSize = new Size(GetEvalExpressionString(styleExp.Font.FontSize)).PixelValue;
                }
            }
            return style;
        }

        private ThicknessExpval EvaluatePadding(ThicknessExp padding)
        {
            ThicknessExpval value = new ThicknessExpval();
            // A missing padding definition leaves all four sides at zero.
            if (padding != null)
            {
                value.Top = this.GetPaddingValue(padding.TopSize, padding.Top);
                value.Left = this.GetPaddingValue(padding.LeftSize, padding.Left);
                value.Right = this.GetPaddingValue(padding.RightSize, padding.Right);
                value.Bottom = this.GetPaddingValue(padding.BottomSize, padding.Bottom);
            }
            return value;
        }

        /// <summary>
        /// A missing size gives 0; an expression size is evaluated from its key into a new Size;
        /// otherwise the fixed size is converted to pixels.
        /// </summary>
        private double GetPaddingValue(Size size, string key)
        {
            if (size == null)
            {
                return 0;
            }
            return size.IsExpression ? new Size(GetEvalExpressionString(key)).PixelValue : size.PixelValue;
        }

        #endregion

        #region Interactivity

        /// <summary>
        /// Records that the text box toggles the visibility of the named item.
        /// </summary>
        /// <param name="itemName">The name of the item toggled by the text box.</param>
        public void AddReportItemToggle(string itemName)
        {
            // Each toggled item name is kept once in the list.
            if (this.ToggleItemsName == null)
            {
                this.ToggleItemsName = new List<string>();
            }
            if (!this.ToggleItemsName.Contains(itemName))
            {
                this.ToggleItemsName.Add(itemName);
            }
            // The toggle entry is set up only the first time this model toggles an item.
            if (this.ToggleInfo == null)
            {
                // Inside a subreport the key is prefixed with the subreport name, e.g. subreport
                // "Sub1" and text box "T" give "Sub1_T", keeping same-named items of different
                // subreports apart.
                string toggleItem = this.Model.IsSubReport ? this.Model.SubReportName + "_" + this.Name : this.Name;
                // The report keeps one toggle entry per key, so models with the same key share it
                // and it is added to the toggle info only once.
                if (!this.Model.ToggleItemsModel.Keys.Contains(toggleItem))
                {
                    this.Model.ToggleItemsModel.Add(toggleItem, new ReportToggleInfo());
                    this.Model.AddToggleInfo(this.Model.ToggleItemsModel[toggleItem]);
                }
                this.ToggleInfo = this.Model.ToggleItemsModel[toggleItem];
                // The initial state is false when no toggle state expression was parsed.
                this.ToggleInfo.State = this.TextBoxExp.InitialToggleState != null && TryParse<bool>(GetEvalExpressionString(this.TextBoxExp.InitialToggleState));
            }
        }

        #endregion

        #region Layout

        /// <summary>
        /// Sets the top padding that places the text at the middle or the bottom of the text box.
        /// </summary>
        public void UpdateVerticalAlign()
        {
            // Reset first so every early return leaves the text top-aligned.
            this.VerticalPadding = 0;
            if (this.TextBoxProperties == null || this.TextBoxProperties.Padding == null || this.ParaExpval == null)
            {
                return;
            }
            VerticalAlign align = this.TextBoxProperties.VerticalAlignment;
            if (align == VerticalAlign.Middle || align == VerticalAlign.Bottom)
            {
                ThicknessExpval padding = this.TextBoxProperties.Padding;
                // Uses the grown height when larger than the defined one; e.g. Height 100, top and
                // bottom padding 5 and text 30 give free space 60, so Middle sets 35 and Bottom
                // sets 65.
                double height = (this.ActualHeight > this.Height ? this.ActualHeight : this.Height) - padding.Top - padding.Bottom;
                double freeSpace = height - this.MeasureTextHeight(this.Width - padding.Left - padding.Right);
                // Text that fills or overflows the box keeps VerticalPadding at zero.
                if (freeSpace > 0)
                {
                    this.VerticalPadding = padding.Top + (align == VerticalAlign.Middle ? freeSpace / 2 : freeSpace);
                }
            }
        }

        /// <summary>
        /// Sets the paragraphs and the padding shown on the given page.
        /// </summary>
        /// <param name="pageIndex">The page index of the text box.</param>
        /// <param name="viewMode">The layout mode of the page.</param>
        public void UpdateSplitText(int pageIndex, ReportItemViewMode viewMode)
        {
            // Uses the evaluated paragraphs and padding as they are and copies each run's full
            // text into SplitText.
            this.SplitParaExpVal = this.ParaExpval;
            this.SplitPadding = this.TextBoxProperties != null ? this.TextBoxProperties.Padding : null;
            if (this.SplitParaExpVal != null)
            {
                foreach (TextRunExpval run in this.SplitParaExpVal.SelectMany(paragraph => paragraph.Runs))
                {
                    run.SplitText = run.Text;
                }
            }
        }

        public override bool UpdateSize()
        {
            // When the base size update returns true, the text is not measured.
            if (base.UpdateSize())
            {
                return true;
            }
            // Measures only a box that may grow or shrink and whose properties and paragraphs are
            // evaluated; a missing padding counts as zero.
            if ((this.CanGrow || this.CanShrink) && this.TextBoxProperties != null && this.ParaExpval != null)
            {
                ThicknessExpval padding = this.TextBoxProperties.Padding ?? new ThicknessExpval();
                double textHeight = this.MeasureTextHeight(this.Width - padding.Left - padding.Right) + padding.Top + padding.Bottom;
                // Growing applies only when the text is taller than the box and shrinking only
                // when it is shorter, so a box that cannot shrink never gets smaller.
                if ((this.CanGrow && textHeight > this.Height) || (this.CanShrink && textHeight < this.Height))
                {
                    this.ActualHeight = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, textHeight, 0);
                }
            }
            return false;
        }

        private double MeasureTextHeight(double width)
        {
            double height = 0;
            // A 1x1 bitmap serves only to get a Graphics object that measures in pixels.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
                foreach (ParagraphExpval paragraph in this.ParaExpval)
                {
                    double paragraphHeight = 0;
                    // The whole paragraph text is measured with each run's font and the tallest
                    // result kept, e.g. runs at 10 and 20 pixels give the height of all the text
                    // at 20 pixels.
                    string text = string.Concat(paragraph.Runs.Select(run => run.Text));
                    foreach (TextRunExpval run in paragraph.Runs)
                    {
                        // Falls back to Arial when no family is set and to 13.33 pixels when the
                        // size is not positive.
                        using (System.Drawing.Font font = new System.Drawing.Font(string.IsNullOrEmpty(run.Style.Font.FontFamily) ? "Arial" : run.Style.Font.FontFamily,
                            (float)(run.Style.Font.FontSize > 0 ? run.Style.Font.FontSize : 13.33), BoldReports.Base.Utils.ReportUtil.GetFontStyle(run), System.Drawing.GraphicsUnit.Pixel))
                        {
                            // Empty text is measured as a space so an empty paragraph still takes
                            // one line; the width left after indents is kept at least 1.
                            System.Drawing.SizeF size = graphics.MeasureString(string.IsNullOrEmpty(text) ? " " : text, font, (int)Math.Max(width - paragraph.LeftIndent - paragraph.RightIndent, 1));
                            paragraphHeight = Math.Max(paragraphHeight, size.Height);
                        }
                    }
                    // Each paragraph adds its tallest measured height plus its space before and
                    // after.
                    height += paragraphHeight + paragraph.SpaceBefore + paragraph.SpaceAfter;
                }
            }
            return height;
        }

        public override List<ReportPageInfo> GetPageInfo(ReportItemViewMode updateMode)
        {
            // Print mode reads the print page list; any other mode reads the normal one.
            return updateMode == ReportItemViewMode.Print ? this.PrintPageSizes : this.PageSizes;
        }

        #endregion

        #region Data

        public override ReportDataResult GetItemData(Dictionary<string, List<string>> filterData = null, bool isSchema = false)
        {
            // A single run keeps its raw value and type; otherwise the concatenated text is used,
            // e.g. runs "Total: " and 5 give the string "Total: 5".
            object value = this.ParaExpval != null && this.ParaExpval.Count == 1 && this.ParaExpval[0].Runs.Count == 1 ? this.ParaExpval[0].Runs[0].RunText : this.TotalRunText;
            ReportDataResult result = new ReportDataResult();
            result.Type = "TextBox";
            result.Name = this.Name;
            result.DataType = GetDataType(value);
            if (!isSchema)
            {
                // Schema requests get only the type, name and data type; a value is converted with
                // the invariant culture so numbers and dates do not depend on the server culture.
                result.Value = value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
                // The first non-empty run format, in paragraph and run order, is reported.
                result.Format = this.ParaExpval != null ? this.ParaExpval.SelectMany(paragraph => paragraph.Runs).Select(run => run.Style.Format).FirstOrDefault(format => !string.IsNullOrEmpty(format)) : null;
            }
            return result;
        }

        /// <summary>
        /// Gets the report data type name of a value.
        /// </summary>
        internal static string GetDataType(object value)
        {
            // Checks types in order; integral types map to Integer, double and float to Float, and
            // any other value, including null, to String.
            if (value is bool)
            {
                return DataTypes.Boolean.ToString();
            }
            if (value is DateTime)
            {
                return DataTypes.DateTime.ToString();
            }
            if (value is int || value is long || value is short || value is byte)
            {
                return DataTypes.Integer.ToString();
            }
            if (value is double || value is float)
            {
                return DataTypes.Float.ToString();
            }
            if (value is decimal)
            {
                return DataTypes.Decimal.ToString();
            }
            return DataTypes.String.ToString();
        }

        #endregion

        #region Model

        public override IReportItemModeler GetModel()
        {
            // The copy shares TextBoxExp, ToggleInfo and ToggleItemsName by reference with this
            // model, so the duplicate state and toggle entries are common to all copies.
            TextboxModel textbox = new TextboxModel();
            UpdateModel(textbox);
            textbox.TextBoxExp = this.TextBoxExp;
            textbox.HasUserSort = this.HasUserSort;
            textbox.hasExpression = this.hasExpression;
            textbox.IsNoRowMessage = this.IsNoRowMessage;
            textbox.IsToggle = this.IsToggle;
            textbox.ToggleInfo = this.ToggleInfo;
            textbox.ToggleItemsName = this.ToggleItemsName;
            return textbox;
        }

        public override void DisposeReportItemObj()
        {
            // Drops the parsed and evaluated data so it can be freed; the model cannot be
            // evaluated again after this.
            this.TextBoxExp = null;
            this.TextBoxProperties = null;
            this.ParaExpval = null;
            this.SplitParaExpVal = null;
            this.SplitPadding = null;
            this.PageSizes = null;
            this.PrintPageSizes = null;
            base.DisposeReportItemObj();
        }

        #endregion
    }
}
