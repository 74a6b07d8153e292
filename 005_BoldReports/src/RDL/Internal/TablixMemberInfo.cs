/*
 * Keeps per-cell state for tablix rendering and drives each cell's evaluation. EvaluateCellInfo
 * evaluates a cell's item model against the current group's data. When virtual evaluation is on,
 * it stores the resulting visibility and evaluation items in a TablixCellEvalInfo slot at
 * TablixModel.Data[row].CellEvalInfo[column] and then releases the model's evaluated objects.
 * Later passes restore a cell from its slot with SetEvalItems or Evaluate, re-evaluate its
 * properties or size, and write results back with UpdateEvalItems. These methods share the report
 * model's data stack, its dataset-engine stack and the expression engine's dataset name, field
 * values and data, which they push, switch and restore in pairs: SetEvalItems pairs with
 * UpdateEvalItems, and EvaluatedExcelCell pairs with DisposeEvalObjectsExcelCell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Processor;
using BoldReports.RDL.Processor.Helper;
using Newtonsoft.Json;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Evaluated snapshot of one cell under virtual evaluation: its span, measured size and
    /// visibility, the saved evaluation items, and the group data it was evaluated against.
    /// </summary>
    [JsonObject]
    internal class TablixCellEvalInfo : IReportDispose
    {
        [JsonProperty]
        internal int ColumnSpan { get; set; }
        [JsonProperty]
        internal double Height { get; set; }
        [JsonProperty]
        internal double Width { get; set; }
        [JsonProperty]
        internal bool Hidden { get; set; }
        [JsonProperty]
        internal ReportItemEvaluationItems EvalItem { get; set; }
        [JsonProperty]
        internal GroupEvaulatedValueInfo GroupEvaulatedValueInfo { get; set; }
        /// <summary>
        /// Releases the group data and drops the reference. Size, visibility and saved items stay
        /// in the slot.
        /// </summary>
        public void Dispose()
        {
            if (this.GroupEvaulatedValueInfo != null)
                this.GroupEvaulatedValueInfo.Dispose();
            this.GroupEvaulatedValueInfo = null;
        }
    }

    /// <summary>
    /// Layout and item model of one tablix cell, plus the evaluation entry points that move state
    /// between the shared item model and the per-cell slots.
    /// </summary>
    [JsonObject]
    internal class TablixCellInfo
    {

        #region Properties
        
        [JsonProperty]
        internal IReportItemModeler ItemModel { get; set; }
        [JsonProperty]
        internal BorderExpval Border { get; set; }
        [JsonProperty]
        internal int RowSpan { get; set; }
        [JsonProperty]
        internal int ColumnSpan { get; set; }
        [JsonProperty]
        internal double Height { get; set; }
        [JsonProperty]
        internal double Width { get; set; }
        [JsonProperty]
        internal bool IsOnDemandClonedObject { get; set; }
        [JsonProperty]
        internal List<double> Widths { get; set; }
        [JsonProperty]
        internal object Control { get; set; }
        [JsonProperty]
        internal TablixModel TablixModel { get; set; }       
        [JsonProperty]
        internal string CacheDataSetName { get; set; }
        [JsonProperty]
        internal FixedHeaderType FixedHeaderType { get; set; }
        [JsonProperty]
        internal Data.DocumentMapInfo DocumentMapDatas { get; set; }
        [JsonProperty]
        internal bool IsHeader { get; set; }
        [JsonProperty]
        internal string DynamicWidth { get; set; }
        #endregion
        #region Constructor
        internal TablixCellInfo()
        {

        }
        #endregion

        #region Evaluation Methods
        /// <summary>
        /// With virtual evaluation on and cloning not disabled, this returns the same instance, so
        /// every caller shares one object and per-cell results must come from the CellEvalInfo
        /// slots. Otherwise it copies the layout values into a new cell built around
        /// ItemModel.GetModel(). Widths and TablixModel are shared by reference, while IsHeader,
        /// Border, Control, DocumentMapDatas and CacheDataSetName keep their defaults.
        /// </summary>
        public object Clone(bool disableCloning = false)
        {                       
            if (this.ItemModel.Model.EnableVirtualEvaluation && !disableCloning)
            {
                return this;
            }
            TablixCellInfo info = new()
            {
                TablixModel = this.TablixModel,
                ItemModel = this.ItemModel.GetModel(),
                Height = this.Height,
                Width = this.Width,
                ColumnSpan = this.ColumnSpan,
                RowSpan = this.RowSpan,
                Widths = this.Widths,
                FixedHeaderType = this.FixedHeaderType,
                DynamicWidth = this.DynamicWidth,
            };
            // Passes the copy's visualization flag up to the owning tablix model; this code only
            // ever sets the flag, never clears it.
            if (info.ItemModel.HasVisualization)
            {
                this.TablixModel.HasVisualization = true;
            }
            return info;
        }
        /// <summary>
        /// Returns one cached copy per function, tablix and item name. For example, functionName
        /// Sum on tablix Tablix1 and item Textbox3 gives the key Sum_Tablix1_Textbox3, and every
        /// later call with that key returns the same object. The cache dictionary lives on the
        /// tablix model and is created on first use. Unlike Clone, the copy keeps IsHeader and is
        /// marked IsOnDemandClonedObject, but DynamicWidth is not copied.
        /// </summary>
        public object CloneOnDemand(string functionName)
        {
            if (this.TablixModel.OnDemandCellInfo == null)
                this.TablixModel.OnDemandCellInfo = new Dictionary<string, TablixCellInfo>();
            string key = string.Format("{0}_{1}_{2}", functionName, this.TablixModel.Name, this.ItemModel.Name);
            if (this.TablixModel.OnDemandCellInfo.ContainsKey(key))
            {
                return this.TablixModel.OnDemandCellInfo[key];
            }
            TablixCellInfo info = new()
            {
                TablixModel = this.TablixModel,
                ItemModel = this.ItemModel.GetModel(),
                Height = this.Height,
                Width = this.Width,
                ColumnSpan = this.ColumnSpan,
                RowSpan = this.RowSpan,
                Widths = this.Widths,
                FixedHeaderType = this.FixedHeaderType,
                IsOnDemandClonedObject = true,
                IsHeader = this.IsHeader,
            };
            if (this.ItemModel.HasVisualization)
            {
                info.TablixModel.HasVisualization = true;
            }
            if (!this.TablixModel.OnDemandCellInfo.ContainsKey(key))
            {
                this.TablixModel.OnDemandCellInfo.Add(key, info);
            }
            return info;

        }

        /// <summary>
        /// Releases the model's evaluated objects and the cached border only under virtual
        /// evaluation. Any exception thrown while doing so is caught and ignored.
        /// </summary>
        public void DisposeEvalObjects()
        {
            try
            {
                if (this.ItemModel != null && this.ItemModel.Model != null && this.ItemModel.Model.EnableVirtualEvaluation)
                {
                    this.ItemModel.DisposeEvalObjects();
                    this.Border = null;
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the slot for a cell, padding the row's list with nulls and creating the slot on
        /// first use. Example: with CellEvalInfo.Count 2 and column 4, nulls are added at indexes
        /// 2, 3 and 4, and then a new TablixCellEvalInfo replaces the null at 4. The row itself
        /// must already exist in tablixModel.Data.
        /// </summary>
        private TablixCellEvalInfo GetTablixCellEvalInfo(TablixModel tablixModel, int row, int column)
        {
            TablixRow tablixRow = tablixModel.Data[row];
            if (column >= tablixRow.CellEvalInfo.Count)
            {
                for (int i = tablixRow.CellEvalInfo.Count; i <= column; i++)
                {
                    tablixRow.CellEvalInfo.Add(null);
                }
            }

            TablixCellEvalInfo evaluatedValueInfo = tablixRow.CellEvalInfo[column];
            if (evaluatedValueInfo == null)
            {
                evaluatedValueInfo = new TablixCellEvalInfo();
                tablixRow.CellEvalInfo[column] = evaluatedValueInfo;
                return evaluatedValueInfo;
            }
            return evaluatedValueInfo;
        }

        /// <summary>
        /// First evaluation of a cell at a given row and column. It binds the item to the current
        /// group's data, evaluates it and records search text and toggle items. It then either
        /// saves the result into the cell's slot (virtual evaluation) or computes the border on the
        /// live model.
        /// </summary>
        public void EvaluateCellInfo(TablixModel tablixModel, int row, int column)
        {
            tablixModel.Model.PushData();
            TablixCellEvalInfo evaluatedValueInfo = GetTablixCellEvalInfo(tablixModel, row, column);
            // The slot takes whatever group result the tablix model produced last, replacing any
            // earlier one. If that result is null, the item evaluates with the data that is
            // already current.
            evaluatedValueInfo.GroupEvaulatedValueInfo = tablixModel.lastEvaulatedValueInfo;
            GroupEvaulatedValueInfo groupEvaulatedValueInfo = evaluatedValueInfo.GroupEvaulatedValueInfo;
            if (groupEvaulatedValueInfo != null)
            {
                this.ItemModel.Model.ExpressionEngine.Data = groupEvaulatedValueInfo.DataSource;
                // Items other than textboxes, lines, images and subreports, such as charts,
                // gauges, maps, nested tablixes and rectangles, receive the group's data as their
                // DataSource.
                if (this.ItemModel.ModelType != ModelType.TextBoxModel && this.ItemModel.ModelType != ModelType.LineModel && this.ItemModel.ModelType != ModelType.ImageModel && this.ItemModel.ModelType != ModelType.SubReportModel)
                {
                    var chartModelValue = groupEvaulatedValueInfo.DataSource;
                    // A single non-list value is wrapped in a one-element list, so a row object r
                    // becomes [r]. An IList is passed on as it is, and null stays null.
                    if (chartModelValue != null && !(chartModelValue is System.Collections.IList))
                        chartModelValue = new List<object>() { groupEvaulatedValueInfo.DataSource };
                    // A rectangle is parented to the tablix, and each non-null child's DataSource
                    // is cleared before the rectangle receives the group data.
                    if (this.ItemModel.ModelType == ModelType.RectangleModel && this.ItemModel.ReportItemModelers != null)
                    {
                        this.ItemModel.ParentModel = tablixModel;
                        foreach (var reportItemModeler in this.ItemModel.ReportItemModelers)
                        {
                            if (reportItemModeler != null)
                                reportItemModeler.DataSource = null;
                        }
                    }
                    this.ItemModel.DataSource = chartModelValue;
                }
            }
            this.ItemModel.Evaluate();

            // Render-format and visualization flags are copied up to the owning tablix model; they
            // are set here and never cleared.
            if (this.ItemModel.HasRenderFormat)
            {
                this.TablixModel.HasRenderFormat = true;
            }
            if (!this.TablixModel.HasVisualization && this.ItemModel.HasVisualization)
            {
                this.TablixModel.HasVisualization = true;
            }
            // For the RPL format with search enabled, each textbox in the cell, whether direct or
            // one level inside a rectangle, appends an entry of the form
            // tablixName|-|row|-|column|-|text@ to the report's search buffer. For example, row 3,
            // column 0 of Tablix1 holding Total adds Tablix1|-|3|-|0|-|Total@.
            if (this.TablixModel.Model.Globals.RenderFormat.Name == "RPL" && this.TablixModel.Model.EnableSearchTxt)
            {
                if (this.ItemModel.ModelType == ModelType.TextBoxModel)
                {
                    TextboxModel textModel = (ItemModel as TextboxModel);
                    this.TablixModel.Model.SearchSB.Append(this.TablixModel.Name + "|-|" + row.ToString() + "|-|" + column.ToString() + "|-|" + textModel.TotalRunText + "@");
                }
                else if (this.ItemModel.ModelType == ModelType.RectangleModel && this.ItemModel.ReportItemModelers != null)
                {
                    foreach (var reportItem in this.ItemModel.ReportItemModelers)
                    {
                        if (reportItem.ModelType == ModelType.TextBoxModel)
                        {
                            TextboxModel textModel = (reportItem as TextboxModel);
                            this.TablixModel.Model.SearchSB.Append(this.TablixModel.Name + "|-|" + row.ToString() + "|-|" + column.ToString() + "|-|" + textModel.TotalRunText + "@");
                        }
                    }
                }
                // Once the buffer reaches 50,000,000 characters, it is written out with
                // CreateSearchTextFile and emptied, which bounds its size in memory.
                if (this.TablixModel.Model.SearchSB.Length >= 50000000)
                {
                    this.TablixModel.Model.CreateSearchTextFile();
                    this.TablixModel.Model.SearchSB.Clear();
                }
            }

            // PopData balances the PushData at the start of the method, and it runs before the
            // toggle items for this cell are registered.
            tablixModel.Model.PopData();
            tablixModel.Model.AddToggleItems( this, row, column);
            // Under virtual evaluation, the visibility and evaluation items are saved in the slot
            // and the model's evaluated objects are released, so the slot becomes the only record
            // of this cell's result. Without virtual evaluation, the border is computed now on the
            // live model.
            if (this.ItemModel.Model.EnableVirtualEvaluation)
            {
                evaluatedValueInfo.Hidden = this.ItemModel.Hidden;
                evaluatedValueInfo.EvalItem = this.ItemModel.GetReportItemEvaluationItems();
                this.DisposeEvalObjects();
            }
            else
            {
                this.UpdateCellBorder();
            }
        }

        /// <summary>
        /// Only when virtual evaluation is on, this evaluates the properties of the given model
        /// (not necessarily ItemModel) under the tablix's dataset and the group's field values and
        /// data. It leaves IgnoreChildItemPropertiesEvalCall set and the engine's dataset name
        /// switched to the tablix's, so DisposeEvalObjectsExcelCell must run afterward to undo
        /// both.
        /// </summary>
        public void EvaluatedExcelCell(GroupEvaulatedValueInfo groupEvaulatedValueInfo, IReportItemModeler model)
        {
            if (this.ItemModel != null && this.ItemModel.Model != null && this.ItemModel.Model.EnableVirtualEvaluation)
            {
                this.TablixModel.Model.IgnoreChildItemPropertiesEvalCall = true;
                // Saves the engine's current dataset name before it is switched, so that
                // DisposeEvalObjectsExcelCell can put it back.
                this.CacheDataSetName = this.ItemModel.Model.ExpressionEngine.DataSetName;
                this.TablixModel.Model.PushData();
                this.TablixModel.Model.PushReportDataSetEngine(this.TablixModel.DataSetName);
                this.ItemModel.Model.ExpressionEngine.DataSetName = this.TablixModel.DataSetName;
                this.cacheFieldValues = this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues;
                if (groupEvaulatedValueInfo != null)
                {
                    this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues = groupEvaulatedValueInfo.FieldValues;
                    this.ItemModel.Model.ExpressionEngine.Data = groupEvaulatedValueInfo.DataSource;
                }
                model.EvaluateItemProperties();
                this.TablixModel.Model.PopData();
                this.TablixModel.Model.PopReportDataSetEngine(this.TablixModel.DataSetName);
            }
        }

        /// <summary>
        /// Clears the flag and restores the dataset name saved by EvaluatedExcelCell. If that
        /// method skipped its virtual-evaluation branch, CacheDataSetName is null and the engine's
        /// dataset name is set to null.
        /// </summary>
        public void DisposeEvalObjectsExcelCell()
        {
            this.TablixModel.Model.IgnoreChildItemPropertiesEvalCall = false;
            this.ItemModel.Model.ExpressionEngine.DataSetName = this.CacheDataSetName;
            this.CacheDataSetName = null;
        }

        /// <summary>
        /// Restores the cell and evaluates its properties in a single call.
        /// </summary>
        public void Evaluate(TablixModel tablixModel, int row, int column)
        {

            this.Evaluate(tablixModel, row, column, evalProperties: true);
        }
        /// <summary>
        /// Prepares the shared item model for this cell and returns the group result stored in its
        /// slot, or null. Under virtual evaluation the slot is read by direct index, which, unlike
        /// GetTablixCellEvalInfo, does not grow the list, so the column must already lie within
        /// CellEvalInfo. Without virtual evaluation, only items with cumulative values are
        /// re-evaluated, and null is returned.
        /// </summary>
        public GroupEvaulatedValueInfo Evaluate(TablixModel tablixModel, int row, int column, bool evalProperties)
        {

            GroupEvaulatedValueInfo groupEvaulatedValueInfo = null;
            string cacheDataSetName = null;
            if (this.ItemModel != null)
            {
                if (tablixModel.Model.EnableVirtualEvaluation)
                {
                    TablixCellEvalInfo evalValue = tablixModel.Data[row].CellEvalInfo[column];
                    if (evalValue != null)
                    {
                        this.ItemModel.SetEvalItems(evalValue.EvalItem);
                        groupEvaulatedValueInfo = evalValue.GroupEvaulatedValueInfo;
                        // The data and dataset-engine pushes happen only for a non-null slot with
                        // evalProperties set. The pops further down use the same two conditions,
                        // which keeps both stacks balanced.
                        if (evalProperties)
                        {
                            cacheDataSetName = tablixModel.Model.ExpressionEngine.DataSetName;
                            tablixModel.Model.PushData();
                            tablixModel.Model.PushReportDataSetEngine(tablixModel.DataSetName);
                            // The engine's dataset name is switched only when the tablix names a
                            // dataset, but the cached name is written back later in either case.
                            if (!string.IsNullOrEmpty(tablixModel.DataSetName))
                            {
                                tablixModel.Model.ExpressionEngine.DataSetName = tablixModel.DataSetName;
                            }
                            if (groupEvaulatedValueInfo != null)
                            {
                                this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues = groupEvaulatedValueInfo.FieldValues;
                                this.ItemModel.Model.ExpressionEngine.Data = groupEvaulatedValueInfo.DataSource;
                            }
                        }
                        // Textboxes take their measured size from the slot instead of measuring
                        // again.
                        if (this.ItemModel != null && this.ItemModel.ModelType == ModelType.TextBoxModel)
                        {
                            this.ItemModel.ActualHeight = evalValue.Height;
                            this.ItemModel.ActualWidth = evalValue.Width;
                        }
                    }

                    // With page splitting disabled and no saved items, the model's height is reset
                    // from the report item definition. When DynamicWidth is set, the width is left
                    // alone. Otherwise a spanning cell uses the sum of Widths, then Width, then
                    // the definition's width, in that order. Example: ColumnSpan 2 with Widths
                    // [100, 50] gives 150, while ColumnSpan 1 always uses the definition's width.
                    if (tablixModel.Model.DisablePageSplitting && evalValue != null && evalValue.EvalItem == null)
                    {
                        this.ItemModel.Height = this.ItemModel.ReportItem.Height.PixelValue;
                        if (string.IsNullOrEmpty(this.DynamicWidth))
                        {
                            double width;
                            if (this.ColumnSpan > 1)
                            {
                                if (Widths != null && Widths.Count > 0)
                                {
                                    width = Widths.Sum();
                                }
                                else if (this.Width > 0)
                                {
                                    width = this.Width;
                                }
                                else
                                {
                                    width = this.ItemModel.ReportItem.Width.PixelValue;
                                }
							}
							else
							{
                                width = this.ItemModel.ReportItem.Width.PixelValue;
                            }
                            this.ItemModel.Width = width;
                        }
                    }
                    // Without saved items, the slot's Hidden value is the only record of whether
                    // the cell is hidden.
                    if (evalValue != null && evalValue.EvalItem == null)
                    {
                        this.ItemModel.Hidden = evalValue.Hidden;
                    }
                    if (evalProperties)
                    {
                        this.EvaluateItemProperties();
                        if (evalValue != null)
                        {
                            tablixModel.Model.ExpressionEngine.DataSetName = cacheDataSetName;
                            tablixModel.Model.PopReportDataSetEngine(tablixModel.DataSetName);
                            tablixModel.Model.PopData();
                        }
                    }
                }
                else if (this.ItemModel.HasCumulative)
                {
                    this.EvaluateItemProperties();
                }
            }
            return groupEvaulatedValueInfo;
        }
        /// <summary>
        /// Holds the engine's field values between SetEvalItems (or EvaluatedExcelCell) and
        /// UpdateEvalItems, which puts them back and clears this field.
        /// </summary>
        [JsonProperty]
        private List<ReportFieldValue> cacheFieldValues;
        /// <summary>
        /// Restores the cell from its slot and then re-evaluates only its size-related properties.
        /// Any failure is recorded on the item as exception details plus an error code instead of
        /// being rethrown.
        /// </summary>
        public void SetUpdateEvalItemsSize(TablixModel tablixModel, int row, int column)
        {
            try
            {
                this.SetEvalItems(tablixModel, row, column);
                if (tablixModel.Model.EnableVirtualEvaluation && this.ItemModel != null)
                {
                    this.ItemModel.EvaluateUpdateSizeItemProperties();
                }
            }
            catch (Exception ex)
            {
                ReportItemModeler modeler = this.ItemModel as ReportItemModeler;
                if (ex is ReportException)
                {
                    modeler.AddExceptionDetails((ex as ReportException).ErrorInformation);
                }
                else
                {
                    ReportException exception = ReportUtil.UpdateException(this.TablixModel != null ? this.TablixModel.Model.CommonProperties : null, "RE0559", null, this.ItemModel.Name, null, null, null, ex.StackTrace, ex, null, null);
                    modeler.AddExceptionDetails(exception.ErrorInformation);
                }
                modeler.SetErrorInformation("RE0560");
            }
        }

        /// <summary>
        /// Decides whether a cell needs a full restore and update, and always returns false without
        /// virtual evaluation. A textbox with no saved items is excluded when it is hidden and not
        /// a toggle, or when its size is fixed: no CanGrow or CanShrink, not a toggle, and a direct
        /// tablix child without a PageModelFactory.
        /// </summary>
        public bool IsValidToSetEvalUpdate(TablixModel tablixModel, int row, int column)
        {
            bool isValid = false;
            if (this.TablixModel.Model.EnableVirtualEvaluation)
            {
                isValid = true;
                TablixCellEvalInfo evalValue = tablixModel.Data[row].CellEvalInfo[column];
                if (this.ItemModel.ModelType == ModelType.TextBoxModel && evalValue != null && evalValue.EvalItem == null)
                {
                    var textbox = this.ItemModel as TextboxModel;
                    if (evalValue.Hidden && !textbox.IsToggle)
                    {
                        isValid = false;
                    }
                    else if (textbox.PageModelFactory == null && !textbox.CanGrow && !textbox.CanShrink && !textbox.IsToggle && textbox.IsTablixChild && !textbox.IsTablixInnerChild)
                    {
                        isValid = false;
                    }
                }
                // isValid only turns false for a non-null slot, so the size and visibility copied
                // onto the model here always come from an existing slot.
                if (!isValid)
                {
                    this.ItemModel.ActualHeight = evalValue.Height;
                    this.ItemModel.ActualWidth = evalValue.Width;
                    this.ItemModel.Hidden = evalValue.Hidden;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Starts a restore. Under virtual evaluation it pushes the data and dataset engine even
        /// when the slot is null, caches the engine's field values and applies the group's field
        /// values and data. Saved items are restored to the model and the model's visibility is
        /// copied back into the slot; without saved items, a textbox takes its size and visibility
        /// from the slot. UpdateEvalItems is the matching call that pops both stacks.
        /// </summary>
        public void SetEvalItems(TablixModel tablixModel, int row, int column)
        {
            if (tablixModel.Model.EnableVirtualEvaluation)
            {
                tablixModel.Model.PushData();
                tablixModel.Model.PushReportDataSetEngine(tablixModel.DataSetName);

                TablixCellEvalInfo evalValue = tablixModel.Data[row].CellEvalInfo[column];
                if (evalValue != null)
                {
                    GroupEvaulatedValueInfo groupEvaulatedValueInfo = evalValue.GroupEvaulatedValueInfo;
                    cacheFieldValues = this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues;
                    if (groupEvaulatedValueInfo != null)
                    {
                        this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues = groupEvaulatedValueInfo.FieldValues;
                        this.ItemModel.Model.ExpressionEngine.Data = groupEvaulatedValueInfo.DataSource;
                    }
                    ReportItemEvaluationItems evalItem = (evalValue.EvalItem);
                    if (evalItem != null)
                    {
                        this.ItemModel.SetEvalItems(evalItem);
                        evalValue.Hidden = this.ItemModel.Hidden;
                    }
                    else
                    {
                        if (this.ItemModel != null && this.ItemModel.ModelType == ModelType.TextBoxModel)
                        {
                            this.ItemModel.ActualHeight = evalValue.Height;
                            this.ItemModel.ActualWidth = evalValue.Width;
                            this.ItemModel.Hidden = evalValue.Hidden;
                        }
                    }
                    // The cell takes the slot's measured size, which UpdateEvalItems later writes
                    // back into the slot.
                    this.Height = evalValue.Height;
                    this.Width = evalValue.Width;
                }
            }

        }

        /// <summary>
        /// Finishes a restore started by SetEvalItems. It pops the data and dataset engine, puts
        /// back the cached field values, stores visibility and size into the slot and releases the
        /// model's evaluated objects.
        /// </summary>
        public void UpdateEvalItems(TablixModel tablixModel, int row, int column, bool isValueToUpdate = true, bool hasPageSplit = false)
        {
            if (tablixModel.Model.EnableVirtualEvaluation)
            {
                TablixCellEvalInfo evalValue = tablixModel.Data[row].CellEvalInfo[column];
                // With nothing to update and no page split, only visibility and size are copied
                // into the slot. The method then returns without popping the stacks or restoring
                // field values.
                if (!isValueToUpdate && !hasPageSplit && evalValue != null)
                {
                    evalValue.Hidden = this.ItemModel.Hidden;
                    evalValue.Height = this.Height;
                    evalValue.Width = this.Width;
                    return;
                }
                tablixModel.Model.PopData();
                tablixModel.Model.PopReportDataSetEngine(tablixModel.DataSetName);
                if (evalValue != null)
                {
                    this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues = this.cacheFieldValues;
                    this.cacheFieldValues = null;
                    ReportItemEvaluationItems evalItem = (evalValue.EvalItem);

                    evalValue.Hidden = this.ItemModel.Hidden;
                    // On a page split with no saved items, a fresh set of items is captured from
                    // the model. Otherwise the saved items, possibly null, are passed to
                    // GetEvalItems.
                    if (evalItem == null & hasPageSplit)
                    {
                        evalValue.EvalItem = this.ItemModel.GetReportItemEvaluationItems();
                    }
                    else
                    {
                        this.ItemModel.GetEvalItems(evalItem);
                    }
                    evalValue.Height = this.Height;
                    evalValue.Width = this.Width;
                }
                this.DisposeEvalObjects();
            }
        }

        /// <summary>
        /// Evaluates the item's properties and, unless style evaluation is disabled, refreshes the
        /// cell border. Exceptions are recorded on the item instead of being thrown.
        /// </summary>
        public void EvaluateItemProperties()
        {
            var modeler = this.ItemModel as ReportItemModeler;
            try
            {
                this.ItemModel.EvaluateItemProperties();
                // An item already in error returns here, which skips both the border update and
                // the SetErrorInformation call at the end of the method.
                if (this.ItemModel.HasError(this.ItemModel.ErrorInformation)) return;
                if (!this.ItemModel.Model.DisableStyleEval)
                    this.UpdateCellBorder();
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    modeler.AddExceptionDetails((ex as ReportException).ErrorInformation);
                }
                else
                {
                    var exception = ReportUtil.UpdateException(this.TablixModel != null ? this.TablixModel.Model.CommonProperties : null, "RE0559", null, this.ItemModel.Name, null, null, null, ex.StackTrace, ex, null, null);
                    modeler.AddExceptionDetails(exception.ErrorInformation);
                }
            }
            // Reached after a successful evaluation or after a caught exception.
            modeler.SetErrorInformation("RE0560");
        }

        /// <summary>
        /// Follows the same pattern as EvaluateItemProperties but for the border only, except that
        /// SetErrorInformation runs only when an exception was caught.
        /// </summary>
        public void EvaluateItemBorder()
        {
            try
            {
                this.ItemModel.EvaluateItemBorder();
                if (this.ItemModel.HasError(this.ItemModel.ErrorInformation)) return;
                if (!this.ItemModel.Model.DisableStyleEval)
                    this.UpdateCellBorder();
            }
            catch (Exception ex)
            {
                var modeler = this.ItemModel as ReportItemModeler;
                if (ex is ReportException)
                {
                    modeler.AddExceptionDetails((ex as ReportException).ErrorInformation);
                }
                else
                {
                    var exception = ReportUtil.UpdateException(this.TablixModel != null ? this.TablixModel.Model.CommonProperties : null, "RE0559", null, this.ItemModel.Name, null, null, null, ex.StackTrace, ex, null, null);
                    modeler.AddExceptionDetails(exception.ErrorInformation);
                }
                modeler.SetErrorInformation("RE0560");
            }
        }

        /// <summary>
        /// Picks the border from whichever property object the item's model type exposes. Hidden or
        /// errored items, and any model type not listed, leave Border null.
        /// </summary>
        public void UpdateCellBorder()
        {
            BorderExpval border = null;
            if (!this.ItemModel.Hidden && !this.ItemModel.HasError(this.ItemModel.ErrorInformation))
            {
                if (this.ItemModel is TextboxModel)
                    border = (this.ItemModel as TextboxModel).TextBoxProperties.Border;
                else if (this.ItemModel is RectangleModel)
                    border = (this.ItemModel as RectangleModel).RectItemExpPro.Border;
                else if (this.ItemModel is ImageModel)
                    border = (this.ItemModel as ImageModel).ImageProperties.Border;
                else if (this.ItemModel is SubReportModel)
                    border = (this.ItemModel as SubReportModel).SubReportItemExpVal.Border;
                else if (this.ItemModel is GaugeModel)
                    border = (this.ItemModel as GaugeModel).GaugePanelProperties.Border;
                else if (this.ItemModel is MapModel)
                    border = (this.ItemModel as MapModel).MapProperties.Border;
                else if (this.ItemModel is ChartModel)
                    border = (this.ItemModel as ChartModel).ChartProperties.Border;
                else if (this.ItemModel is CustomReportItemModel)
                    border = (this.ItemModel as CustomReportItemModel).ItemProperties.Border;
                else if (this.ItemModel is TablixModel)
                    border = (this.ItemModel as TablixModel).BorderExpVal;
            }
            this.Border = border;
        }

        #endregion
    }

    [JsonArray]
    internal class GroupRow : List<TablixCellInfo>
    {
        [JsonProperty]
        public int RowNumber { get; set; }
        /// <summary>
        /// Copies the cell references into a new row, so the cells are shared with the original.
        /// RowNumber is not copied and is 0 in the clone.
        /// </summary>
        public GroupRow Clone()
        {
            GroupRow rowInfo = new GroupRow();
            foreach (TablixCellInfo cellInfo in this)
            {
                rowInfo.Add(cellInfo);
            }
            return rowInfo;
        }


    }

    [JsonObject]
    internal class GroupColumn
    {
        [JsonProperty]
        public int TablixMemberColumnIndex { get; set; }
    }


}
