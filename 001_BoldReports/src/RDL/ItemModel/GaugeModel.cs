/*
 * Turns a gauge panel from the report definition into a model in two stages: the constructor
 * parses every part of the panel into expression keys (the Exp objects), and Evaluate later
 * evaluates those keys into values (the ExpVal objects) over the panel's dataset. Both stages
 * change the shared ExpressionEngine: its dataset name, its current item name and its scope stack.
 * Each change is undone before the stage ends. Evaluation groups all the filtered rows into one
 * root group through DataRegionEvaluator, enters that group's scope and evaluates every gauge,
 * scale, range, pointer and label under it. GetItemData, EvaluateItemBorder and GetImageStream
 * read the evaluated GaugePanelProperties afterwards, and GetModel builds a copy that shares the
 * parsed keys. Exceptions in both stages are recorded on the item through AddExceptionDetails
 * instead of being thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Represents the model of a gauge panel: its radial and linear gauges, whose scales, ranges and pointers are
    /// evaluated over the data of the panel's dataset. The parts of the radial and linear gauges are read by
    /// GaugeModeler.cs.
    /// </summary>
    [JsonObject]
    internal partial class GaugeModel : ReportItemModeler
    {
        #region Properties

        /// <summary>
        /// Parsed expression keys of the panel, built once by Parse and read on every evaluation;
        /// GetModel hands the same object to the copy it builds.
        /// </summary>
        [JsonProperty]
        internal GaugePanelExp GaugePanelExp { get; set; }

        /// <summary>
        /// Gets or sets the evaluated gauge panel.
        /// </summary>
        [JsonProperty]
        public GaugePanelExpVal GaugePanelProperties { get; set; }

        /// <summary>
        /// Gets or sets the group of all the rows of the dataset: the scope of the aggregates of the gauges.
        /// </summary>
        [JsonProperty]
        internal GroupInfo RootGroup { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Used by GetModel to build a copy that UpdateModel then fills.
        /// </summary>
        internal GaugeModel()
        {
        }

        /// <summary>
        /// Parses the panel while the engine's dataset name is switched to the panel's own dataset,
        /// so expression keys resolve against it; the old name is put back after the catch, so it
        /// is restored even when parsing fails.
        /// </summary>
        internal GaugeModel(ReportItem reportItem, ReportModel pageModel, bool isTablixChild, bool isKeepTogether)
        {
            // Declared outside the try so the restore after the catch can reach it.
            string previousDataSetName = null;
            try
            {
                // If the report item is not a GaugePanel, this cast gives null and the next access
                // throws; the catch below records that as an error on the item instead of
                // propagating it.
                GaugePanel gaugePanel = reportItem as GaugePanel;
                this.IsTablixChild = isTablixChild;
                this.ModelType = ModelType.GaugeModel;
                this.Model = pageModel;
                this.ReportItem = reportItem;
                this.Name = this.ItemName = reportItem.Name;
                this.DataSetName = gaugePanel.DataSetName;
                // A missing position or size becomes 0 pixels rather than an error.
                this.Top = reportItem.Top != null ? reportItem.Top.PixelValue : 0;
                this.Left = reportItem.Left != null ? reportItem.Left.PixelValue : 0;
                this.Width = reportItem.Width != null ? reportItem.Width.PixelValue : 0;
                this.Height = reportItem.Height != null ? reportItem.Height.PixelValue : 0;
                this.KeepTogether = isKeepTogether;
                // A panel without a page break element gets BreakLocation.None.
                this.PageBreak = gaugePanel.PageBreak != null ? gaugePanel.PageBreak.BreakLocation : BreakLocation.None;
                this.HasVisualization = true;
                // The engine's current item name is set before parsing; Evaluate sets it again
                // before evaluating.
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                previousDataSetName = this.Model.ExpressionEngine.DataSetName;
                // An empty dataset name keeps the dataset the engine already had, for example the
                // one of an enclosing region.
                if (!string.IsNullOrEmpty(this.DataSetName))
                {
                    this.Model.ExpressionEngine.DataSetName = this.DataSetName;
                }
                // The root group has no group expressions, so grouping puts every row into one
                // instance and aggregates in gauge expressions span all the filtered rows.
                this.RootGroup = new GroupInfo() { Name = this.Name, Type = GroupType.Group, GroupExpressions = new List<string>(), IsRow = true, IsRoot = true, Groups = new GroupInfoCollection() };
                // Expressions parsed below are bound to the root group's scope; the finally pops
                // it even when Parse throws, keeping the engine's scope stack balanced for the
                // items parsed after this one.
                this.Model.ExpressionEngine.PushScope(this.RootGroup);
                try
                {
                    this.Parse(gaugePanel);
                }
                finally
                {
                    this.Model.ExpressionEngine.PopScope();
                }
            }
            catch (Exception ex)
            {
                // A ReportException already carries its error information; any other exception is
                // wrapped under code RE0556 with its stack trace before being added.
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
            // Runs on both the success and the failure path, because the catch above swallows
            // every exception.
            this.Model.ExpressionEngine.DataSetName = previousDataSetName;
            this.SetErrorInformation("RE0555");
        }

        #endregion

        #region Parsing

        /// <summary>
        /// Fills GaugePanelExp with expression keys, not values. Every list is created even when
        /// the definition has none, so EvaluateItemProperties can read Count without null checks.
        /// </summary>
        private void Parse(GaugePanel gaugePanel)
        {
            GaugePanelExp exp = new GaugePanelExp();
            this.GaugePanelExp = exp;
            exp.Hidden = this.UpdateVisibility(gaugePanel.Visibility);
            exp.ToolTip = GetExpressionKey(gaugePanel.ToolTip);
            exp.Bookmark = GetExpressionKey(gaugePanel.Bookmark);
            exp.DocumentMapLabel = GetExpressionKey(gaugePanel.DocumentMapLabel);
            // Whether a document map label is present is passed on, whatever its text.
            Model.UpdateOnDemandProcessLimitation(!string.IsNullOrEmpty(gaugePanel.DocumentMapLabel));
            exp.PageName = GetExpressionKey(gaugePanel.PageName);
            // Stored on the item; DataRegionEvaluator.GetRecords applies these filters to the rows
            // before grouping.
            this.ExpFilters = this.Model.GetExpFilters(gaugePanel.Filters);
            exp.ActionInfo = GetActionInfo(gaugePanel.ActionInfo);
            exp.Border = GetBorderExp(gaugePanel.Style);
            // A panel without a style gets a null background key, which evaluates to no color.
            exp.BackgroundColor = gaugePanel.Style != null ? GetExpressionKey(gaugePanel.Style.BackgroundColor) : null;
            exp.RadialGauges = new List<GaugePropertiesExp>();
            if (gaugePanel.RadialGauges != null)
            {
                foreach (RadialGauge radialGauge in gaugePanel.RadialGauges)
                {
                    // Radial gauges take their own properties from GetRadialGaugePropertiesExp;
                    // the frame, action and scales come from AddGaugeParts, as for linear gauges.
                    GaugePropertiesExp gaugeExp = this.GetRadialGaugePropertiesExp(radialGauge);
                    this.AddGaugeParts(gaugeExp, radialGauge);
                    exp.RadialGauges.Add(gaugeExp);
                }
            }
            exp.LinearGauges = new List<GaugePropertiesExp>();
            if (gaugePanel.LinearGauges != null)
            {
                foreach (LinearGauge linearGauge in gaugePanel.LinearGauges)
                {
                    // Linear gauges have their properties filled here field by field.
                    GaugePropertiesExp gaugeExp = new GaugePropertiesExp();
                    gaugeExp.Name = linearGauge.Name;
                    gaugeExp.Hidden = GetExpressionKey(linearGauge.Hidden);
                    gaugeExp.ClipContent = linearGauge.ClipContent;
                    gaugeExp.GaugeTooltip = GetExpressionKey(linearGauge.ToolTip);
                    gaugeExp.AspectRatio = GetExpressionKey(linearGauge.AspectRatio);
                    gaugeExp.GaugeHeight = GetExpressionKey(linearGauge.Height);
                    gaugeExp.GaugeWidth = GetExpressionKey(linearGauge.Width);
                    gaugeExp.Left = GetExpressionKey(linearGauge.Left);
                    gaugeExp.Top = GetExpressionKey(linearGauge.Top);
                    // The orientation is kept as the enum's name and turned back into an enum by
                    // TryEnum during evaluation.
                    gaugeExp.Orientation = linearGauge.Orientation.ToString();
                    // Without a back frame the style is built from null, which gives an empty
                    // style object rather than null.
                    gaugeExp.GaugeStyle = this.GetGaugeStyleExp(linearGauge.BackFrame != null ? linearGauge.BackFrame.Style : null);
                    this.AddGaugeParts(gaugeExp, linearGauge);
                    exp.LinearGauges.Add(gaugeExp);
                }
            }
            exp.GaugeLabels = new List<GaugeLabelExp>();
            if (gaugePanel.GaugeLabels != null)
            {
                foreach (GaugeLabel label in gaugePanel.GaugeLabels)
                {
                    GaugeLabelExp labelExp = new GaugeLabelExp();
                    labelExp.Name = label.Name;
                    labelExp.Text = GetExpressionKey(label.Text);
                    labelExp.Hidden = GetExpressionKey(label.Hidden);
                    labelExp.ToolTip = GetExpressionKey(label.ToolTip);
                    labelExp.Top = GetExpressionKey(label.Top);
                    labelExp.Left = GetExpressionKey(label.Left);
                    labelExp.Width = GetExpressionKey(label.Width);
                    labelExp.Height = GetExpressionKey(label.Height);
                    labelExp.ZIndex = GetExpressionKey(label.ZIndex);
                    labelExp.Angle = GetExpressionKey(label.AngleOfRotation);
                    labelExp.UseFontPercent = label.UseFontPercent;
                    // ParentItem is copied as written, not treated as an expression.
                    labelExp.ParentItem = label.ParentItem;
                    labelExp.ActionInfo = GetActionInfo(label.ActionInfo);
                    // The label style is always built; the text color and alignment keys are only
                    // read when a style exists, otherwise they stay null.
                    labelExp.LabelStyle = this.GetGaugeStyleExp(label.Style);
                    if (label.Style != null)
                    {
                        labelExp.TextColor = GetExpressionKey(label.Style.Color);
                        labelExp.TextAlign = GetExpressionKey(label.Style.TextAlign);
                        labelExp.VerticalAlign = GetExpressionKey(label.Style.VerticalAlign);
                        labelExp.TextDecoration = GetExpressionKey(label.Style.TextDecoration);
                    }
                    exp.GaugeLabels.Add(labelExp);
                }
            }
        }

        /// <summary>
        /// Adds to a gauge what radial and linear gauges share: its frame, its action and its scales.
        /// </summary>
        private void AddGaugeParts(GaugePropertiesExp gaugeExp, Gauge gauge)
        {
            // Both radial and linear gauges get their frame from the same GetRadialGaugeFrameExp.
            gaugeExp.GaugeFrame = this.GetRadialGaugeFrameExp(gauge);
            gaugeExp.ActionInfo = GetActionInfo(gauge.ActionInfo);
            gaugeExp.ZIndex = GetExpressionKey(gauge.ZIndex);
            gaugeExp.GaugeScales = new List<GaugeScalePropertiesExp>();
            if (gauge.GaugeScales != null)
            {
                foreach (GaugeScale scale in gauge.GaugeScales)
                {
                    // Any scale that is not a RadialScale goes to the linear builder.
                    GaugeScalePropertiesExp scaleExp = scale is RadialScale ? this.GetRadialScalePropertiesExp(scale as RadialScale) : this.GetLinearScalePropertiesExp(scale as LinearScale);
                    scaleExp.Name = scale.Name;
                    scaleExp.ActionInfo = GetActionInfo(scale.ActionInfo);
                    // A missing minimum or maximum still yields an input object with null keys, so
                    // evaluation falls back to its defaults of 0 and 100.
                    scaleExp.MinimumValue = this.GetInputValueExp(scale.MinimumValue);
                    scaleExp.MaximumValue = this.GetInputValueExp(scale.MaximumValue);
                    scaleExp.MinimumPin = this.GetRadialMinPinExp(scale);
                    scaleExp.MaximumPin = this.GetRadialMaxPinExp(scale);
                    scaleExp.MajorTickMarks = this.GetRadialScaleMajorTickMarkExp(scale);
                    scaleExp.MinorTickMarks = this.GetRadialScaleMinorTickMarkExp(scale);
                    // Missing range or pointer collections become empty lists, never null.
                    scaleExp.ScaleRange = scale.ScaleRanges != null ? scale.ScaleRanges.Select(range => this.GetScaleRangeExp(range)).ToList() : new List<ScaleRangeExp>();
                    scaleExp.ScalePointer = scale.GaugePointers != null ? scale.GaugePointers.Select(pointer => this.GetGaugePointerExp(pointer)).ToList() : new List<PointerExp>();
                    gaugeExp.GaugeScales.Add(scaleExp);
                }
            }
        }

        /// <summary>
        /// Builds the keys of a linear scale. The label object is created even when the scale has
        /// no labels, so its keys stay null and evaluation uses the defaults.
        /// </summary>
        private GaugeScalePropertiesExp GetLinearScalePropertiesExp(LinearScale scale)
        {
            GaugeScalePropertiesExp scaleExp = new GaugeScalePropertiesExp();
            // Hidden, Logarithmic, Reversed and TickMarksOnTop are copied as plain values, not
            // expression keys.
            scaleExp.Hidden = scale.Hidden;
            scaleExp.ToolTip = GetExpressionKey(scale.ToolTip);
            scaleExp.LabelMultiplier = GetExpressionKey(scale.Multiplier);
            scaleExp.LogrithmicScale = scale.Logarithmic;
            scaleExp.LogBase = GetExpressionKey(scale.LogarithmicBase);
            scaleExp.ReverseDirection = scale.Reversed;
            scaleExp.ScaleInterval = GetExpressionKey(scale.Interval);
            scaleExp.ScaleIntervaloffset = GetExpressionKey(scale.IntervalOffset);
            scaleExp.TickMarksonTop = scale.TickMarksOnTop;
            scaleExp.ScaleWidth = GetExpressionKey(scale.Width);
            scaleExp.Position = GetExpressionKey(scale.Position);
            scaleExp.StartMargin = GetExpressionKey(scale.StartMargin);
            scaleExp.EndMargin = GetExpressionKey(scale.EndMargin);
            scaleExp.ScaleStyle = this.GetGaugeStyleExp(scale.Style);
            scaleExp.ScaleLabel = new GaugeLabelExp();
            if (scale.ScaleLabels != null)
            {
                scaleExp.ScaleLabel.Hidden = GetExpressionKey(scale.ScaleLabels.Hidden);
                scaleExp.ScaleLabel.LabelInterval = GetExpressionKey(scale.ScaleLabels.Interval);
                scaleExp.ScaleLabel.LabelIntervalOffset = GetExpressionKey(scale.ScaleLabels.IntervalOffset);
                scaleExp.ScaleLabel.ScalePlacement = GetExpressionKey(scale.ScaleLabels.Placement);
                scaleExp.ScaleLabel.ScaleDistance = GetExpressionKey(scale.ScaleLabels.DistanceFromScale);
                scaleExp.ScaleLabel.ShowEndLabels = scale.ScaleLabels.ShowEndLabels;
                scaleExp.ScaleLabel.LabelStyle = this.GetGaugeStyleExp(scale.ScaleLabels.Style);
                if (scale.ScaleLabels.Style != null)
                {
                    // The format and color keys are only read when the labels have a style.
                    scaleExp.ScaleLabel.FormatString = GetExpressionKey(scale.ScaleLabels.Style.Format);
                    scaleExp.ScaleLabel.TextColor = GetExpressionKey(scale.ScaleLabels.Style.Color);
                }
            }
            return scaleExp;
        }

        /// <summary>
        /// A null input value gives an object whose keys are all null, so GetInputValueExpVal keeps
        /// its default for it.
        /// </summary>
        private GaugeInputValueExp GetInputValueExp(GaugeInputValue inputValue)
        {
            GaugeInputValueExp exp = new GaugeInputValueExp();
            if (inputValue != null)
            {
                exp.Value = GetExpressionKey(inputValue.Value);
                exp.Formula = GetExpressionKey(inputValue.Formula);
                exp.Multiplier = GetExpressionKey(inputValue.Multiplier);
                exp.AddConstant = GetExpressionKey(inputValue.AddConstant);
                exp.MinPercent = GetExpressionKey(inputValue.MinPercent);
                exp.MaxPercent = GetExpressionKey(inputValue.MaxPercent);
                exp.DataElementName = inputValue.DataElementName;
                // Stored as the enum's name and parsed back with TryEnum during evaluation.
                exp.DataElementOutput = inputValue.DataElementOutput.ToString();
            }
            return exp;
        }

        /// <summary>
        /// The common range keys come from GetRangeExp; only the range's action is added here.
        /// </summary>
        private ScaleRangeExp GetScaleRangeExp(ScaleRange range)
        {
            ScaleRangeExp exp = this.GetRangeExp(range);
            exp.ActionInfo = GetActionInfo(range.ActionInfo);
            return exp;
        }

        /// <summary>
        /// The pointer's concrete type decides which sub-object is filled: LinearPointer for a
        /// linear pointer, RadialPointer for a radial one. A pointer of neither type gets neither.
        /// </summary>
        private PointerExp GetGaugePointerExp(GaugePointer pointer)
        {
            PointerExp exp = this.GetPointerExp(pointer);
            exp.Name = pointer.Name;
            exp.ActionInfo = GetActionInfo(pointer.ActionInfo);
            exp.PointerImage = this.GetPointerImageExp(pointer);
            LinearPointer linearPointer = pointer as LinearPointer;
            RadialPointer radialPointer = pointer as RadialPointer;
            if (linearPointer != null)
            {
                exp.LinearPointer = this.GetLinearGaugeLinearPointerExp(linearPointer);
                exp.LinearPointer.PointerType = linearPointer.Type.ToString();
            }
            else if (radialPointer != null)
            {
                exp.RadialPointer = new RadialPointerExp();
                exp.RadialPointer.PointerType = radialPointer.Type.ToString();
                exp.RadialPointer.NeedleStyle = radialPointer.NeedleStyle.ToString();
                exp.RadialPointer.MarkerStyle = radialPointer.MarkerStyle.ToString();
                // Without a cap, CapProperties stays null and evaluation skips the cap.
                if (radialPointer.PointerCap != null)
                {
                    exp.RadialPointer.CapProperties = new PointerCapExp()
                    {
                        Hidden = GetExpressionKey(radialPointer.PointerCap.Hidden),
                        OnTop = radialPointer.PointerCap.OnTop,
                        Reflection = radialPointer.PointerCap.Reflection,
                        PointerCapStyle = radialPointer.PointerCap.CapStyle.ToString(),
                        PointerCapWidth = GetExpressionKey(radialPointer.PointerCap.Width),
                        CapStyle = this.GetGaugeStyleExp(radialPointer.PointerCap.Style)
                    };
                }
            }
            return exp;
        }

        /// <summary>
        /// A null style gives an empty object with all keys null, not null, so GetGaugeStyleExpVal
        /// still returns a style. Font size and border width are kept both as the Size object and
        /// as the key of its size text.
        /// </summary>
        private GaugeStyleExp GetGaugeStyleExp(Style style)
        {
            GaugeStyleExp exp = new GaugeStyleExp();
            if (style != null)
            {
                // The background color key is passed through GetARGBColorString before it is
                // stored.
                exp.BackgroundColor = BoldReports.Base.Utils.ReportUtil.GetARGBColorString(GetExpressionKey(style.BackgroundColor));
                exp.BackgroundGradientEndcolor = GetExpressionKey(style.BackgroundGradientEndColor);
                exp.BackgroundGradientType = GetExpressionKey(style.BackgroundGradientType);
                exp.BackgroundHatchType = GetExpressionKey(style.BackgroundHatchType);
                exp.FontFamily = GetExpressionKey(style.FontFamily);
                exp.FontStyle = GetExpressionKey(style.FontStyle);
                exp.FontWeight = GetExpressionKey(style.FontWeight);
                exp.FontSizeValue = style.FontSize;
                exp.FontSize = style.FontSize != null ? GetExpressionKey(style.FontSize.size) : null;
                if (style.Border != null)
                {
                    exp.BorderColor = GetExpressionKey(style.Border.Color);
                    exp.BorderStyle = GetExpressionKey(style.Border.Style);
                    exp.BorderWidthValue = style.Border.Width;
                    exp.BorderWidth = style.Border.Width != null ? GetExpressionKey(style.Border.Width.size) : null;
                }
                // The shadow offset key is null when the style has no shadow offset.
                exp.OffSet = style.ShadowOffset != null ? GetExpressionKey(style.ShadowOffset.size) : null;
            }
            return exp;
        }

        #endregion

        #region Evaluation

        /// <summary>
        /// Evaluation is skipped entirely when construction recorded an error, and only
        /// base.Evaluate runs.
        /// </summary>
        public override void Evaluate()
        {
            try
            {
                if (HasError(ErrorInformation))
                {
                    base.Evaluate();
                    return;
                }
                // Set again because the engine's current item name is shared by every item the
                // model evaluates.
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                // The panel is hidden only when its Hidden key exists and evaluates to text that
                // parses as a true boolean.
                this.Hidden = this.GaugePanelExp.Hidden != null && this.TryParse<bool>(GetEvalExpressionString(this.GaugePanelExp.Hidden));
                if (!string.IsNullOrEmpty(this.GaugePanelExp.Bookmark))
                {
                    this.Bookmark = GetEvalExpressionString(this.GaugePanelExp.Bookmark);
                    UpdateBookmarkModel();
                }
                if (!string.IsNullOrEmpty(this.GaugePanelExp.DocumentMapLabel))
                {
                    this.DocumentMapLabel = GetEvalExpressionString(this.GaugePanelExp.DocumentMapLabel);
                    // The evaluated label can be empty even when the key is not; only a non-empty
                    // label reaches the document map.
                    if (!string.IsNullOrEmpty(this.DocumentMapLabel))
                    {
                        UpdateDocumentMapModel();
                    }
                }
                // Hidden panels are never evaluated. With virtual evaluation on, panels inside a
                // tablix also skip property evaluation here.
                if (!this.IsItemHidden() && (!this.Model.EnableVirtualEvaluation || (!this.IsTablixChild && !this.IsTablixInnerChild)))
                {
                    this.EvaluateItemProperties();
                }
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    AddExceptionDetails(((ReportException)ex).ErrorInformation);
                }
                else
                {
                    // Non-report exceptions raised while evaluating are wrapped under RE0559,
                    // which is a different code from the one used while parsing.
                    ReportException reportException = ReportUtil.UpdateException(this.Model.CommonProperties, "RE0559", null, Name, null, null, null, ex.StackTrace, ex, null, null);
                    AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            SetErrorInformation("RE0560");
            // Runs on both paths, after the error information is set.
            base.Evaluate();
        }

        /// <summary>
        /// Evaluates the gauges over all the rows of the dataset: their look, the bounds of their scales and the values of
        /// their ranges and pointers.
        /// </summary>
        public override void EvaluateItemProperties()
        {
            // Steps must stay in this order. Rows are fetched, the data and dataset engine are
            // pushed, the rows are grouped, the root scope is entered and the values are
            // evaluated. Then everything is undone in reverse order.
            GaugePanelExp exp = this.GaugePanelExp;
            ExpressionEngine engine = this.Model.ExpressionEngine;
            // Captured before GetRecords, which compares the panel's dataset name with this
            // current name to decide whether the rows handed to the item apply.
            string previousDataSetName = engine.DataSetName;
            IEnumerable records = DataRegionEvaluator.GetRecords(this, previousDataSetName);
            // Each push has a matching pop in the outer finally, so the model's data stacks are
            // restored even when evaluation throws.
            this.Model.PushData();
            this.Model.PushReportDataSetEngine(this.DataSetName);
            if (!string.IsNullOrEmpty(this.DataSetName))
            {
                engine.DataSetName = this.DataSetName;
            }
            try
            {
                // The collection holds only the root group, so PopulateGroups returns a single
                // instance holding every row.
                BaseGroupInfoCollection groups = new BaseGroupInfoCollection();
                groups.Add(this.RootGroup);
                bool isEmptyDataSource;
                // The returned instance is never null: with no rows it is an empty instance with
                // an empty row list.
                GroupValueInfo rootValue = DataRegionEvaluator.PopulateGroups(this, new GroupingEngineBase(), groups, records, out isEmptyDataSource);
                // Makes the root instance's rows and aggregates the context of every expression
                // evaluated below, until ExitScope.
                DataRegionEvaluator.EnterScope(this, this.RootGroup, rootValue, rootValue.DataSources);
                try
                {
                    GaugePanelExpVal value = new GaugePanelExpVal();
                    value.ToolTip = GetEvalExpressionString(exp.ToolTip);
                    value.PageName = this.PageName = GetEvalExpressionString(exp.PageName);
                    value.BackgroundColor = GetEvalExpressionString(exp.BackgroundColor);
                    value.Border = GetBorderEval(exp.Border);
                    value.ActionInfo = GetActionInfoVal(exp.ActionInfo);
                    // An empty list of gauges or labels becomes null in the result rather than an
                    // empty list; GetItemData replaces null with an empty list.
                    value.RadialGauges = exp.RadialGauges.Count > 0 ? exp.RadialGauges.Select(gauge => this.GetGaugePropertiesExpVal(gauge)).ToList() : null;
                    value.LinearGauges = exp.LinearGauges.Count > 0 ? exp.LinearGauges.Select(gauge => this.GetGaugePropertiesExpVal(gauge)).ToList() : null;
                    value.GaugeLabels = exp.GaugeLabels.Count > 0 ? exp.GaugeLabels.Select(label => this.GetGaugeLabelExpVal(label)).ToList() : null;
                    // Assigned only after every part evaluated, so a failure leaves the earlier
                    // value in place.
                    this.GaugePanelProperties = value;
                }
                finally
                {
                    // The scope is left before the dataset name and data stacks are restored,
                    // mirroring the order they were entered.
                    DataRegionEvaluator.ExitScope(this, rootValue);
                }
            }
            finally
            {
                // The dataset engine is popped by the same dataset name it was pushed with.
                engine.DataSetName = previousDataSetName;
                this.Model.PopReportDataSetEngine(this.DataSetName);
                this.Model.PopData();
            }
            if (!string.IsNullOrEmpty(this.ToggleItem))
            {
                GetTextBoxModel(this.ToggleItem);
            }
        }

        /// <summary>
        /// Re-evaluates only the border, creating an empty result first if the panel was never
        /// evaluated so the border has somewhere to go.
        /// </summary>
        public override void EvaluateItemBorder()
        {
            if (this.GaugePanelProperties == null)
            {
                this.GaugePanelProperties = new GaugePanelExpVal();
            }
            this.GaugePanelProperties.Border = GetBorderEval(this.GaugePanelExp.Border);
        }

        /// <summary>
        /// Every numeric key goes through GetDouble, so a missing, empty or non-numeric value gives
        /// the default written next to it instead of an error.
        /// </summary>
        private GaugePropertiesExpVal GetGaugePropertiesExpVal(GaugePropertiesExp exp)
        {
            GaugePropertiesExpVal gauge = new GaugePropertiesExpVal();
            gauge.Name = exp.Name;
            // A null Hidden key gives false, so the gauge is shown.
            gauge.Hidden = DataRegionEvaluator.GetBool(this, exp.Hidden);
            gauge.GaugeTooltip = GetEvalExpressionString(exp.GaugeTooltip);
            gauge.ClipContent = exp.ClipContent;
            gauge.AspectRatio = DataRegionEvaluator.GetDouble(this, exp.AspectRatio, 0);
            gauge.GaugeWidth = DataRegionEvaluator.GetDouble(this, exp.GaugeWidth, 0);
            gauge.GaugeHeight = DataRegionEvaluator.GetDouble(this, exp.GaugeHeight, 0);
            gauge.Top = DataRegionEvaluator.GetDouble(this, exp.Top, 0);
            gauge.Left = DataRegionEvaluator.GetDouble(this, exp.Left, 0);
            // The cast truncates toward zero: a z-index that evaluates to 2.7 becomes 2.
            gauge.ZIndex = (int)DataRegionEvaluator.GetDouble(this, exp.ZIndex, 0);
            // The X and Y positions default to 50 when their keys give no number.
            gauge.Xposition = DataRegionEvaluator.GetDouble(this, exp.Xposition, 50);
            gauge.Yposition = DataRegionEvaluator.GetDouble(this, exp.Yposition, 50);
            // The orientation's stored enum name is parsed back into the enum.
            gauge.Orientation = TryEnum<Orientation>(exp.Orientation);
            gauge.GaugeStyle = this.GetGaugeStyleExpVal(exp.GaugeStyle);
            gauge.ActionInfo = GetActionInfoVal(exp.ActionInfo);
            gauge.GaugeTopImage = this.GetBaseImageExpVal(exp.GaugeTopImage);
            // With no parsed frame, GaugeFrame stays null in the result.
            if (exp.GaugeFrame != null)
            {
                gauge.GaugeFrame = new FramePropertiesExpVal()
                {
                    FrameStyle = TryEnum<FrameStyle>(GetEvalExpressionString(exp.GaugeFrame.FrameStyle)),
                    FrameShape = TryEnum<FrameShape>(GetEvalExpressionString(exp.GaugeFrame.FrameShape)),
                    FrameWidth = DataRegionEvaluator.GetDouble(this, exp.GaugeFrame.FrameWidth, 0),
                    FrameGlassEffect = TryEnum<GlassEffect>(GetEvalExpressionString(exp.GaugeFrame.FrameGlassEffect)),
                    BackFrameStyle = this.GetGaugeStyleExpVal(exp.GaugeFrame.BackFrameStyle),
                    FrameImage = this.GetBaseImageExpVal(exp.GaugeFrame.FrameImage)
                };
            }
            gauge.GaugeScales = exp.GaugeScales != null ? exp.GaugeScales.Select(scale => this.GetScaleExpVal(scale)).ToList() : null;
            return gauge;
        }

        /// <summary>
        /// Defaults when a key gives no number: label multiplier 1, log base 10, start angle 20,
        /// sweep angle 320, radius 37, position 50, start and end margins 4, minimum 0, maximum
        /// 100, and 0 for the rest.
        /// </summary>
        private GaugeScalePropertiesExpVal GetScaleExpVal(GaugeScalePropertiesExp exp)
        {
            GaugeScalePropertiesExpVal scale = new GaugeScalePropertiesExpVal();
            scale.Hidden = DataRegionEvaluator.GetBool(this, exp.Hidden);
            scale.ToolTip = GetEvalExpressionString(exp.ToolTip);
            scale.LabelMultiplier = DataRegionEvaluator.GetDouble(this, exp.LabelMultiplier, 1);
            scale.LogBase = DataRegionEvaluator.GetDouble(this, exp.LogBase, 10);
            // ReverseDirection is copied as parsed, not evaluated.
            scale.ReverseDirection = exp.ReverseDirection;
            scale.ScaleInterval = DataRegionEvaluator.GetDouble(this, exp.ScaleInterval, 0);
            scale.ScaleIntervaloffset = DataRegionEvaluator.GetDouble(this, exp.ScaleIntervaloffset, 0);
            scale.StartAngle = DataRegionEvaluator.GetDouble(this, exp.StartAngle, 20);
            scale.SweepAngle = DataRegionEvaluator.GetDouble(this, exp.SweepAngle, 320);
            scale.Radius = DataRegionEvaluator.GetDouble(this, exp.Radius, 37);
            scale.Position = DataRegionEvaluator.GetDouble(this, exp.Position, 50);
            scale.StartMargin = DataRegionEvaluator.GetDouble(this, exp.StartMargin, 4);
            scale.EndMargin = DataRegionEvaluator.GetDouble(this, exp.EndMargin, 4);
            scale.ScaleWidth = DataRegionEvaluator.GetDouble(this, exp.ScaleWidth, 0);
            scale.ScaleStyle = this.GetGaugeStyleExpVal(exp.ScaleStyle);
            scale.ScaleLabel = this.GetScaleLabelExpVal(exp.ScaleLabel);
            scale.ActionInfo = GetActionInfoVal(exp.ActionInfo);
            // The minimum and maximum are worked out through GetInputValueExpVal, so a bound that
            // evaluates to 10 with multiplier 2 and constant 1 becomes 21.
            scale.MinimumValue = this.GetInputValueExpVal(exp.MinimumValue, 0);
            scale.MaximumValue = this.GetInputValueExpVal(exp.MaximumValue, 100);
            scale.MinimumPin = this.GetScalePinExpVal(exp.MinimumPin);
            scale.MaximumPin = this.GetScalePinExpVal(exp.MaximumPin);
            scale.MajorTickMarks = this.GetTickMarksExpVal(exp.MajorTickMarks);
            scale.MinorTickMarks = this.GetTickMarksExpVal(exp.MinorTickMarks);
            // Both ends of a range default to 0, so a range with no values spans 0 to 0. Its
            // Hidden flag is copied as is, unlike the gauge's Hidden key.
            scale.ScaleRange = exp.ScaleRange != null ? exp.ScaleRange.Select(range => new ScaleRangeExpVal()
            {
                StartValue = this.GetInputValueExpVal(range.StartValue, 0),
                EndValue = this.GetInputValueExpVal(range.EndValue, 0),
                RangePlacement = GetEvalExpressionString(range.RangePlacement),
                ScaleDistance = DataRegionEvaluator.GetDouble(this, range.ScaleDistance, 0),
                StartWidth = DataRegionEvaluator.GetDouble(this, range.StartWidth, 0),
                EndWidth = DataRegionEvaluator.GetDouble(this, range.EndWidth, 0),
                RangeStyle = this.GetGaugeStyleExpVal(range.RangeStyle),
                ActionInfo = GetActionInfoVal(range.ActionInfo),
                Hidden = range.Hidden,
                InRangeBarColor = GetEvalExpressionString(range.InRangeBarColor),
                InRangeTickmarkColor = GetEvalExpressionString(range.InRangeTickmarkColor),
                InRangeLabelColor = GetEvalExpressionString(range.InRangeLabelColor),
                ToolTip = GetEvalExpressionString(range.ToolTip)
            }).ToList() : null;
            // A null pointer list gives null, but Parse always creates the list, so here it is at
            // most empty.
            scale.ScalePointer = exp.ScalePointer != null ? exp.ScalePointer.Select(pointer => this.GetPointerExpVal(pointer)).ToList() : null;
            return scale;
        }

        /// <summary>
        /// Evaluates one pointer. Its value defaults to 0, so a pointer without a value points at 0
        /// on its scale.
        /// </summary>
        private PointerExpVal GetPointerExpVal(PointerExp exp)
        {
            PointerExpVal pointer = new PointerExpVal();
            pointer.Name = exp.Name;
            pointer.Hidden = exp.Hidden;
            pointer.PointerTooltip = GetEvalExpressionString(exp.PointerTooltip);
            pointer.SnappingInterval = DataRegionEvaluator.GetDouble(this, exp.SnappingInterval, 0);
            pointer.ScaleDistance = DataRegionEvaluator.GetDouble(this, exp.ScaleDistance, 0);
            pointer.Placement = GetEvalExpressionString(exp.Placement);
            pointer.PointerWidth = DataRegionEvaluator.GetDouble(this, exp.PointerWidth, 0);
            pointer.BarStart = GetEvalExpressionString(exp.BarStart);
            pointer.MarkerLength = DataRegionEvaluator.GetDouble(this, exp.MarkerLength, 0);
            pointer.MarkerStyle = GetEvalExpressionString(exp.MarkerStyle);
            pointer.PointerStyle = this.GetGaugeStyleExpVal(exp.PointerStyle);
            pointer.Value = this.GetInputValueExpVal(exp.Value, 0);
            pointer.ActionInfo = GetActionInfoVal(exp.ActionInfo);
            // Parse fills at most one of RadialPointer and LinearPointer, so at most one of these
            // blocks applies.
            if (exp.RadialPointer != null)
            {
                pointer.RadialPointer = new RadialPointerExpVal()
                {
                    PointerType = TryEnum<RadialPointerType>(exp.RadialPointer.PointerType),
                    NeedleStyle = TryEnum<NeedleStyleGauge>(exp.RadialPointer.NeedleStyle),
                    MarkerStyle = TryEnum<MarkerStyle>(exp.RadialPointer.MarkerStyle)
                };
                // Cap values are evaluated only when the cap was parsed.
                if (exp.RadialPointer.CapProperties != null)
                {
                    pointer.RadialPointer.CapProperties = new PointerCapExpVal()
                    {
                        Hidden = DataRegionEvaluator.GetBool(this, exp.RadialPointer.CapProperties.Hidden),
                        OnTop = exp.RadialPointer.CapProperties.OnTop,
                        Reflection = exp.RadialPointer.CapProperties.Reflection,
                        PointerCapStyle = TryEnum<CapStyle>(exp.RadialPointer.CapProperties.PointerCapStyle),
                        PointerCapWidth = DataRegionEvaluator.GetDouble(this, exp.RadialPointer.CapProperties.PointerCapWidth, 0),
                        CapStyle = this.GetGaugeStyleExpVal(exp.RadialPointer.CapProperties.CapStyle)
                    };
                }
            }
            if (exp.LinearPointer != null)
            {
                pointer.LinearPointer = new LinearPointerExpVal()
                {
                    PointerType = TryEnum<LinearPointerType>(exp.LinearPointer.PointerType),
                    ThermometerProperty = this.GetGaugeStyleExpVal(exp.LinearPointer.ThermometerProperty),
                    BulbSize = DataRegionEvaluator.GetDouble(this, exp.LinearPointer.BulbSize, 0),
                    BulbOffset = DataRegionEvaluator.GetDouble(this, exp.LinearPointer.BulbOffset, 0),
                    ThermometerStyle = TryEnum<ThermometerStyle>(GetEvalExpressionString(exp.LinearPointer.ThermometerStyle))
                };
            }
            // Pivot values default to 0; the image itself is null when it has no value key.
            if (exp.PointerImage != null)
            {
                pointer.PointerImage = new PointerImageExpVal()
                {
                    PivotX = DataRegionEvaluator.GetDouble(this, exp.PointerImage.PivotX, 0),
                    PivotY = DataRegionEvaluator.GetDouble(this, exp.PointerImage.PivotY, 0),
                    PointerImage = this.GetBaseImageExpVal(exp.PointerImage.PointerImage)
                };
            }
            return pointer;
        }

        /// <summary>
        /// Evaluates an input value of a gauge: its value times its multiplier plus its constant; an empty value gives the
        /// default.
        /// </summary>
        private GaugeInputValueExpVal GetInputValueExpVal(GaugeInputValueExp exp, double defaultValue)
        {
            // Starts from the caller's default, so a null input or a value that gives no number
            // keeps that default.
            GaugeInputValueExpVal inputValue = new GaugeInputValueExpVal();
            inputValue.Value = defaultValue;
            if (exp == null)
            {
                return inputValue;
            }
            // A missing multiplier is 1 and a missing constant is 0, so a plain value passes
            // through unchanged.
            inputValue.Multiplier = DataRegionEvaluator.GetDouble(this, exp.Multiplier, 1);
            inputValue.AddConstant = (float)DataRegionEvaluator.GetDouble(this, exp.AddConstant, 0);
            inputValue.MinPercent = DataRegionEvaluator.GetDouble(this, exp.MinPercent, 0);
            inputValue.MaxPercent = DataRegionEvaluator.GetDouble(this, exp.MaxPercent, 0);
            // The formula and the percentage bounds are evaluated and stored here; the value below
            // is computed from the multiplier and the constant alone.
            inputValue.Formula = TryEnum<Formula>(GetEvalExpressionString(exp.Formula));
            inputValue.DataElementName = exp.DataElementName;
            inputValue.DataElementOutput = TryEnum<DataElementOutputs>(exp.DataElementOutput);
            // NaN is used as the default only to tell that the value gave no number; the caller's
            // default is never passed to GetDouble.
            double value = DataRegionEvaluator.GetDouble(this, exp.Value, double.NaN);
            if (!double.IsNaN(value))
            {
                // Value times multiplier plus constant: a value of 42 with multiplier 2 and
                // constant 5 gives 89.
                inputValue.Value = value * inputValue.Multiplier + inputValue.AddConstant;
            }
            return inputValue;
        }

        /// <summary>
        /// Returns null only for a null key set; the empty style that GetGaugeStyleExp builds from
        /// a null style still evaluates to an object.
        /// </summary>
        private GaugeStyleExpVal GetGaugeStyleExpVal(GaugeStyleExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            GaugeStyleExpVal style = new GaugeStyleExpVal();
            style.BackgroundColor = GetEvalExpressionString(exp.BackgroundColor);
            style.BackgroundGradientEndcolor = GetEvalExpressionString(exp.BackgroundGradientEndcolor);
            style.BackgroundGradientType = TryEnum<BackgroundGradientTypes>(GetEvalExpressionString(exp.BackgroundGradientType));
            style.BackgroundHatchType = TryEnum<BackgroundHatchTypes>(GetEvalExpressionString(exp.BackgroundHatchType));
            style.BorderColor = GetEvalExpressionString(exp.BorderColor);
            // The evaluated border style text is mapped through ReportUtil.GetBorderStyles.
            style.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(exp.BorderStyle));
            string borderWidth = GetEvalExpressionString(exp.BorderWidth);
            // Size text is converted to pixels; empty text gives 0. Font size and offset below
            // follow the same rule.
            style.BorderWidth = !string.IsNullOrEmpty(borderWidth) ? new Size(borderWidth).PixelValue : 0;
            string offset = GetEvalExpressionString(exp.OffSet);
            style.OffSet = !string.IsNullOrEmpty(offset) ? new Size(offset).PixelValue : 0;
            style.FontFamily = GetEvalExpressionString(exp.FontFamily);
            style.FontStyle = TryEnum<FontStyle>(GetEvalExpressionString(exp.FontStyle));
            style.FontWeight = TryEnum<FontWeight>(GetEvalExpressionString(exp.FontWeight));
            string fontSize = GetEvalExpressionString(exp.FontSize);
            style.FontSize = !string.IsNullOrEmpty(fontSize) ? new Size(fontSize).PixelValue : 0;
            return style;
        }

        /// <summary>
        /// Shared by scale labels, pin labels and panel labels.
        /// </summary>
        private GaugeLabelExpVal GetScaleLabelExpVal(GaugeLabelExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            GaugeLabelExpVal label = new GaugeLabelExpVal();
            // A null Hidden key gives false.
            label.Hidden = DataRegionEvaluator.GetBool(this, exp.Hidden);
            label.LabelStyle = this.GetGaugeStyleExpVal(exp.LabelStyle);
            label.FormatString = GetEvalExpressionString(exp.FormatString);
            label.TextColor = GetEvalExpressionString(exp.TextColor);
            label.LabelInterval = DataRegionEvaluator.GetDouble(this, exp.LabelInterval, 0);
            label.LabelIntervalOffset = DataRegionEvaluator.GetDouble(this, exp.LabelIntervalOffset, 0);
            label.ScalePlacment = GetEvalExpressionString(exp.ScalePlacement);
            label.ScaleDistance = (float)DataRegionEvaluator.GetDouble(this, exp.ScaleDistance, 0);
            label.FontAngle = DataRegionEvaluator.GetDouble(this, exp.FontAngle, 0);
            // End labels are shown unless the key evaluates to "False" in any case, so a missing
            // key shows them.
            label.ShowEndLabels = !string.Equals(GetEvalExpressionString(exp.ShowEndLabels), "False", StringComparison.OrdinalIgnoreCase);
            // Labels are rotated only when the key evaluates to "True" in any case, so a missing
            // key leaves them unrotated.
            label.RotateLabels = string.Equals(GetEvalExpressionString(exp.RotateLabels), "True", StringComparison.OrdinalIgnoreCase);
            label.AllowUpsideDown = exp.AllowUpsideDown;
            label.UseFontPercent = exp.UseFontPercent;
            return label;
        }

        /// <summary>
        /// Reuses the scale-label evaluation for the shared fields and then adds the fields of a
        /// panel label. The labels passed in come from the list Parse fills, which holds no nulls,
        /// so the base call never returns null here.
        /// </summary>
        private GaugeLabelExpVal GetGaugeLabelExpVal(GaugeLabelExp exp)
        {
            GaugeLabelExpVal label = this.GetScaleLabelExpVal(exp);
            label.Name = exp.Name;
            label.Text = GetEvalExpressionString(exp.Text);
            label.ToolTip = GetEvalExpressionString(exp.ToolTip);
            label.Top = DataRegionEvaluator.GetDouble(this, exp.Top, 0);
            label.Left = DataRegionEvaluator.GetDouble(this, exp.Left, 0);
            label.Width = DataRegionEvaluator.GetDouble(this, exp.Width, 0);
            label.Height = DataRegionEvaluator.GetDouble(this, exp.Height, 0);
            // Truncated toward zero as for gauges.
            label.ZIndex = (int)DataRegionEvaluator.GetDouble(this, exp.ZIndex, 0);
            label.Angle = DataRegionEvaluator.GetDouble(this, exp.Angle, 0);
            label.ParentItem = exp.ParentItem;
            label.ActionInfo = GetActionInfoVal(exp.ActionInfo);
            label.TextAlign = TryEnum<TextAlign>(GetEvalExpressionString(exp.TextAlign));
            label.VerticalAlign = TryEnum<VerticalAlign>(GetEvalExpressionString(exp.VerticalAlign));
            label.TextDecoration = TryEnum<TextDecoration>(GetEvalExpressionString(exp.TextDecoration));
            return label;
        }

        /// <summary>
        /// Enable and Hidden are copied as parsed; the location and the pin label are evaluated.
        /// </summary>
        private ScalePinExpVal GetScalePinExpVal(ScalePinExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            return new ScalePinExpVal()
            {
                Location = GetEvalExpressionString(exp.Location),
                Enable = exp.Enable,
                Hidden = exp.Hidden,
                PinLabel = this.GetScaleLabelExpVal(exp.PinLabel)
            };
        }

        /// <summary>
        /// Without parsed tick marks the result is null. Otherwise each number falls back to 0 and
        /// a null HideTickMark key shows the marks.
        /// </summary>
        private TickMarksExpVal GetTickMarksExpVal(TickMarksExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            return new TickMarksExpVal()
            {
                HideTickMark = DataRegionEvaluator.GetBool(this, exp.HideTickMark),
                TickMarkShape = GetEvalExpressionString(exp.TickMarkShape),
                TickMarkPlacement = GetEvalExpressionString(exp.TickMarkPlacement),
                Width = DataRegionEvaluator.GetDouble(this, exp.Width, 0),
                Length = DataRegionEvaluator.GetDouble(this, exp.Length, 0),
                Interval = DataRegionEvaluator.GetDouble(this, exp.Interval, 0),
                IntervalOffset = DataRegionEvaluator.GetDouble(this, exp.IntervalOffset, 0),
                DistanceFromScale = DataRegionEvaluator.GetDouble(this, exp.DistanceFromScale, 0),
                EnableGradient = exp.EnableGradient,
                GradientDensity = DataRegionEvaluator.GetDouble(this, exp.GradientDensity, 0),
                FillColor = GetEvalExpressionString(exp.FillColor),
                TickMarkStyle = this.GetGaugeStyleExpVal(exp.TickMarkStyle),
                TickMarkImage = this.GetBaseImageExpVal(exp.TickMarkImage)
            };
        }

        /// <summary>
        /// Returns null when there is no value key, so the other image keys are not evaluated at
        /// all.
        /// </summary>
        private BaseImageExpVal GetBaseImageExpVal(BaseImageExp exp)
        {
            if (exp == null || string.IsNullOrEmpty(exp.Value))
            {
                return null;
            }
            return new BaseImageExpVal()
            {
                ClipImage = exp.ClipImage,
                HueColor = GetEvalExpressionString(exp.HueColor),
                Transparency = GetEvalExpressionString(exp.Transparency),
                MIMEType = GetEvalExpressionString(exp.MIMEType),
                Source = TryEnum<Source>(GetEvalExpressionString(exp.Source)),
                TransparentColor = GetEvalExpressionString(exp.TransparentColor),
                Value = GetEvalExpressionString(exp.Value)
            };
        }

        #endregion

        #region Data

        /// <summary>
        /// Gets the evaluated data of the gauge panel: for each gauge the value of each of its pointers, as JSON.
        /// </summary>
        public override ReportDataResult GetItemData(Dictionary<string, List<string>> filterData = null, bool isSchema = false)
        {
            // A panel that was never evaluated returns this result with no columns or data.
            ReportDataResult result = new ReportDataResult() { Type = "Gauge", Name = this.Name };
            if (this.GaugePanelProperties == null)
            {
                return result;
            }
            // Maps each gauge name to a map from pointer name to pointer value. Radial gauges come
            // first, then linear ones.
            Dictionary<string, Dictionary<string, object>> data = new Dictionary<string, Dictionary<string, object>>();
            IEnumerable<GaugePropertiesExpVal> gauges = (this.GaugePanelProperties.RadialGauges ?? new List<GaugePropertiesExpVal>()).Concat(this.GaugePanelProperties.LinearGauges ?? new List<GaugePropertiesExpVal>());
            foreach (GaugePropertiesExpVal gauge in gauges)
            {
                Dictionary<string, object> pointers = new Dictionary<string, object>();
                // Pointers of all scales of a gauge go into one map, so two pointers with the same
                // name keep only the later one's value.
                foreach (PointerExpVal pointer in (gauge.GaugeScales ?? new List<GaugeScalePropertiesExpVal>()).Where(scale => scale.ScalePointer != null).SelectMany(scale => scale.ScalePointer))
                {
                    // With isSchema set only the names are kept and every value is null; a null
                    // pointer name becomes the empty string key.
                    pointers[pointer.Name ?? string.Empty] = isSchema || pointer.Value == null ? null : (object)pointer.Value.Value;
                }
                // A later gauge with the same name, or a second unnamed gauge, replaces the
                // earlier entry.
                data[gauge.Name ?? string.Empty] = pointers;
            }
            result.DataColumns = data.Keys.Cast<object>().ToList();
            // For one gauge G1 with one pointer P1 of value 60 this gives {"G1":{"P1":60.0}}.
            result.GaugeData = JsonConvert.SerializeObject(data);
            return result;
        }

        #endregion

        #region Model

        /// <summary>
        /// The copy shares this model's parsed keys and root group by reference; it does not copy
        /// GaugePanelProperties itself.
        /// </summary>
        public override IReportItemModeler GetModel()
        {
            GaugeModel gauge = new GaugeModel();
            UpdateModel(gauge);
            gauge.GaugePanelExp = this.GaugePanelExp;
            gauge.RootGroup = this.RootGroup;
            return gauge;
        }

        /// <summary>
        /// Draws the evaluated gauges for a writer that has no image of them from the viewer.
        /// </summary>
        public Stream GetImageStream()
        {
            // The drawing works from this model, so it should run after evaluation has filled
            // GaugePanelProperties.
            return VisualizationImage.DrawGauge(this);
        }

        /// <summary>
        /// Drops the parsed keys, evaluated values and root group before the base class disposes
        /// the rest; the model cannot be evaluated again afterwards.
        /// </summary>
        public override void DisposeReportItemObj()
        {
            this.GaugePanelExp = null;
            this.GaugePanelProperties = null;
            this.RootGroup = null;
            base.DisposeReportItemObj();
        }

        #endregion
    }
}
