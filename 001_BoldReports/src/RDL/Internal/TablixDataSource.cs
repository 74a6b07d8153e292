using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using BoldReports.Base.Utils;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Layout;
using BoldReports.RDL.ItemModel;
using Newtonsoft.Json;
using System.Diagnostics;
namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Describes the ReportItemsLoadedEventArgs class
    /// </summary>
    [JsonObject]
    class ReportItemsLoadedEventArgs
    {
        /// <summary>
        /// When executing the data source object this object gets the execution error and returns the executed exception
        /// </summary>
        [JsonProperty]
        public Exception Exception { get; set; }
    }
    /// <summary>
    /// Contains the connection validation event
    /// </summary>
    [JsonObject]
    class ReportingConnectionValidationEventArgs
    {
        /// <summary>
        /// Gets or sets the success value
        /// </summary>
        [JsonProperty]
        public bool Success { get; set; }
        /// <summary>
        /// Gets or sets the DataSourceName value
        /// </summary>
        [JsonProperty]
        public string DataSourceName { get; set; }
    }
    /// <summary>
    /// Contains the connection changed event
    /// </summary>
    [JsonObject]
    class ReportingConnectionEventArgs
    {
        /// <summary>
        /// Gets or sets the DataSourceName value
        /// </summary>
        [JsonProperty]
        public string DataSourceName { get; set; }
        /// <summary>
        /// Gets or sets the connection prompt value
        /// </summary>
        [JsonProperty]
        public string Prompt { get; set; }
        /// <summary>
        /// Gets or sets the username value
        /// </summary>
        [JsonProperty]
        public string UserName { get; set; }
        /// <summary>
        /// Gets or sets the data provider value
        /// </summary>
        [JsonProperty]
        public string DataProvider { get; set; }
        /// <summary>
        /// Gets or sets password value
        /// </summary>
        [JsonProperty]
        public string Password { get; set; }
    }
    /// <summary>
    /// Contains the tablix group information
    /// </summary>
    [JsonObject]
    class TablixGroupInfo
    {
        /// <summary>
        /// Gets or sets a value to represent whether the data is wrapped to the break
        /// </summary>
        [JsonProperty]
        public bool HasBreak { get; set; }
        /// <summary>
        /// Gets or sets a value to determine whether the group update size is completed while doing page break
        /// </summary>
        [JsonProperty]
        public bool IsUpdateSizeCompleted { get; set; }
        /// <summary>
        /// Gets or sets a value to determine whether the group is the last level of group of the column or row.
        /// </summary>
        [JsonProperty]
        public bool IsDetailGroup { get; set; }
        /// <summary>
        /// Gets or sets the keep with the group
        /// </summary>
        [JsonProperty]
        public KeepWithGroup KeepWithGroup { get; set; }
        /// <summary>
        /// Gets or sets the type of the group
        /// </summary>
        [JsonProperty]
        public GroupType Type { get; set; }
        /// <summary>
        /// Gets or sets the group break of the group
        /// </summary>
        [JsonProperty]
        public BreakLocation GroupBreak { get; set; }
        /// <summary>
        /// Gets or sets the size of the group
        /// </summary>
        [JsonProperty]
        public double Size { get; set; }
        /// <summary>
        /// Gets or sets the header level of the group
        /// </summary>
        [JsonProperty]
        public int HeaderLevel { get; set; }
        /// <summary>
        /// Gets or sets the value of RepeatOnNewPage property for the group
        /// </summary>
        [JsonProperty]
        public bool RepeatOnNewPage { get; set; }
        /// <summary>
        /// Determines whether the group evaluation started or completed
        /// </summary>
        [JsonProperty]
        public bool IsGroupEvaluated { get; set; }
        /// <summary>
        /// Gets or sets the group information of this instance
        /// </summary>
        [JsonProperty]
        public GroupInfo Info { get; set; }
        /// <summary>
        /// Gets or sets the reset page number
        /// </summary>
        [JsonProperty]
        public bool ResetPageNumber { get; set; }
        /// <summary>
        /// Gets or sets a value to determine whether the current group is a toggling group
        /// </summary>
        [JsonProperty]
        public bool IsToggle { get; set; }
        /// <summary>
        /// Gets or sets whether to keep the group together or not
        /// </summary>
        [JsonProperty]
        public bool KeepTogether { get; set; }
        /// <summary>
        /// Gets or sets whether the data or row is adjacent to the previous page.
        /// </summary>
        [JsonProperty]
        public bool IsAdjacentGroup { get; set; }
        /// <summary>
        /// Gets or sets whether the header should be shown when the grouping has no rows
        /// </summary>
        [JsonProperty]
        public bool HideIfNoRows { get; set; }
        /// <summary>
        /// Gets or sets whether the group is a parent of the toggling group
        /// </summary>
        [JsonProperty]
        public bool IsParantToggleGroup { get; set; }
        /// <summary>
        /// Gets or sets whether the group is hidden or not
        /// </summary>
        [JsonProperty]
        public bool Hidden { get; set; }
        /// <summary>
        /// Gets or sets the starting index of the tablix member
        /// </summary>
        [JsonProperty]
        public int StartIndex { get; set; }
        /// <summary>
        /// Gets or sets the total count of the coressponding tablix member group
        /// </summary>
        [JsonProperty]
        public int Count { get; set; }
        /// <summary>
        /// Gets or sets the parent of the group
        /// </summary>
        [JsonProperty]
        public TablixGroupInfo ParentGroupInfo { get; set; }
        /// <summary>
        /// Gets or sets the header information
        /// </summary>
        [JsonProperty]
        public TablixCellInfo HeaderInfo { get; set; }
        [JsonProperty]
        /// <summary>
        /// Gets or sets the information of the group's grouping items
        /// </summary>
        public List<TablixGroupInfo> Groups { get; set; }
        /// <summary>
        /// Gets or sets the before groups of the current group. This group will be added before the corresponding group in the tablix member.
        /// </summary>
        [JsonProperty]
        public List<TablixGroupInfo> BeforeGroups { get; set; }
        /// <summary>
        /// Gets or sets the after groups of the current group. This group will be added after the corresponding group in the tablix member.
        /// </summary>
        [JsonProperty]
        public List<TablixGroupInfo> AfterGroups { get; set; }
        /// <summary>
        /// Gets or sets the page name of the group
        /// </summary>
        [JsonProperty]
        public string PageName { get; set; }
        /// <summary>
        /// Initializes a new instance of the TablixGroupInfo class.
        /// </summary>
        public TablixGroupInfo()
        {
            Groups = new List<TablixGroupInfo>();
        }
    }
    /// <summary>
    /// Contains the tablix row group information
    /// </summary>
    [JsonObject]
    class TablixRowGroupInfo : TablixGroupInfo
    {
        /// <summary>
        /// Gets or sets the row information
        /// </summary>
        [JsonProperty]
        public TablixRow Row { get; set; }
    }
    /// <summary>
    /// Contains the tablix column group information
    /// </summary>
    [JsonObject]
    class TablixColumnGroupInfo : TablixGroupInfo
    {
    }
    /// <summary>
    /// Describes TablixRow class
    /// </summary>
    [JsonObject]
    class TablixRow
    {
        /// <summary>
        /// Initializes a new instance of the TablixRow class.
        /// </summary>
        public TablixRow()
        {
            if (!BoldReports.Base.Utils.ReportUtil.IsSerializer)
            {
                CellEvalInfo = new List<TablixCellEvalInfo>();
                CellInfo = new List<TablixCellInfo>();
            }
        }
        /// <summary>
        /// Gets or sets the evaluated cell information of the row
        /// </summary>
        [JsonProperty]
        public List<TablixCellEvalInfo> CellEvalInfo { get; set; }
        /// <summary>
        /// Gets or sets the cell information of the row
        /// </summary>
        [JsonProperty]
        public List<TablixCellInfo> CellInfo { get; set; }
        /// <summary>
        /// Disposes all the resource used by this instance
        /// </summary>
        internal void Dispose()
        {
        }
    }
    /// <summary>
    /// Contains the list of rows
    /// </summary>
    [JsonArray]
    class TablixRows : List<TablixRow>
    {
    }
    /// <summary>
    /// Describes the group information collection
    /// </summary>
    [JsonArray]
    class GroupInfoCollection : List<GroupInfo>
    {
    }
    /// <summary>
    /// Describes the TablixCellEvalInfo class
    /// </summary>
    [JsonObject]
    class TablixCellEvalInfo : IReportDispose
    {
        /// <summary>
        /// Gets or sets column span value
        /// </summary>
        [JsonProperty]
        internal int ColumnSpan { get; set; }
        /// <summary>
        /// Gets or sets the height value
        /// </summary>
        [JsonProperty]
        internal double Height { get; set; }
        /// <summary>
        /// Gets or sets the width value
        /// </summary>
        [JsonProperty]
        internal double Width { get; set; }
        /// <summary>
        /// Gets or sets the evaluated value
        /// </summary>
        [JsonProperty]
        internal ReportItemEvaluationItems EvalItem { get; set; }
        /// <summary>
        /// Gets or sets the GroupEvaulatedValueInfo vaue
        /// </summary>
        [JsonProperty]
        internal GroupEvaulatedValueInfo GroupEvaulatedValueInfo { get; set; }
        /// <summary>
        /// Disposes the GroupEvaulatedValueInfo instance
        /// </summary>
        public void Dispose()
        {
            if (GroupEvaulatedValueInfo != null)
            {
                GroupEvaulatedValueInfo.Dispose();
            }
            GroupEvaulatedValueInfo = null;
        }
    }
    /// <summary>
    /// Contains the tablix cell data, this cell will exist only within the same parent tablix
    /// </summary>
    [JsonObject]
    class TablixCellInfo
    {
        /// <summary>
        /// Gets or sets the default field values
        /// </summary>
        [JsonProperty]
        private List<ReportFieldValue> cacheFieldValues;
        /// <summary>
        /// Gets or sets the type of the itemt
        /// </summary>
        [JsonProperty]
        internal IReportItemModeler ItemModel { get; set; }
        /// <summary>
        /// Gets or sets border properties
        /// </summary>
        [JsonProperty]
        internal BorderExpval Border { get; set; }
        /// <summary>
        /// gets or sets the row span value
        /// </summary>
        [JsonProperty]
        internal int RowSpan { get; set; }
        /// <summary>
        /// gets or sets the column span value
        /// </summary>
        [JsonProperty]
        internal int ColumnSpan { get; set; }
        /// <summary>
        /// Gets or sets the height value
        /// </summary>
        [JsonProperty]
        internal double Height { get; set; }
        /// <summary>
        /// Gets or sets the width value
        /// </summary>
        [JsonProperty]
        internal double Width { get; set; }
        /// <summary>
        /// Gets or sets a value to determine whether the current object is the on demand cloned object
        /// </summary>
        [JsonProperty]
        internal bool IsOnDemandClonedObject { get; set; }
        /// <summary>
        /// Gets or sets the width array which holds the cumulative width values of the columns
        /// </summary>
        [JsonProperty]
        internal List<double> Widths { get; set; }

        /// <summary>
        /// Gets or sets the control object
        /// </summary>
        [JsonProperty]
        internal object Control { get; set; }

        /// <summary>
        ///  get or sets tablix model
        /// </summary>
        [JsonProperty]
        internal TablixModel TablixModel { get; set; }

        /// <summary>
        /// Gets or sets cache dataset name of Excel rendering
        /// </summary>
        [JsonProperty]
        internal String CacheDataSetName { get; set; }
        /// <summary>
        /// Determines whether the main dataset of the item is fixed or not
        /// </summary>
        [JsonProperty]
        internal bool FixedData { get; set; }
        /// <summary>
        /// Gets or sets the group data source pointer
        /// </summary>
        [JsonProperty]
        internal DocumentMapInfo DocumentMapDatas { get; set; }
        /// <summary>
        /// Gets or sets a value to determine whether the data is header row
        /// </summary>
        [JsonProperty]
        internal bool IsHeader { get; set; }
        /// <summary>
        /// Initializes a new instance of the TablixCellInfo class.
        /// </summary>
        internal TablixCellInfo()
        { }
        /// <summary>
        /// Clones the current object and return its clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            if (ItemModel.Model.EnableVirtualEvaluation)
                return this;
            TablixCellInfo newInfo = new TablixCellInfo();
            newInfo.TablixModel = TablixModel;
            newInfo.ItemModel = ItemModel.GetModel();
            newInfo.Height = Height;
            newInfo.Width = Width;
            newInfo.ColumnSpan = ColumnSpan;
            newInfo.RowSpan = RowSpan;
            newInfo.Widths = Widths;
            newInfo.FixedData = FixedData;
            if (newInfo.ItemModel.HasVisualization)
                TablixModel.HasVisualization = true;
            return newInfo;
        }
        /// <summary>
        /// Clones the current object or returns the existing clone object kept in TablixModel's dictioany
        /// </summary>
        /// <param name="functionName"></param>
        /// <returns></returns>
        public object CloneOnDemand(string functionName)
        {
            if (TablixModel.OnDemandCellInfo == null)
            {
                TablixModel.OnDemandCellInfo = new Dictionary<string, TablixCellInfo>();
            }
            var key = string.Format("{0}_{1}_{2}", functionName, TablixModel.Name, ItemModel.Name);
            if (TablixModel.OnDemandCellInfo.ContainsKey(key))
                return TablixModel.OnDemandCellInfo[key];

            TablixCellInfo newInfo = new TablixCellInfo();
            newInfo.TablixModel = TablixModel;
            newInfo.ItemModel = ItemModel.GetModel();
            newInfo.Height = Height;
            newInfo.Width = Width;
            newInfo.ColumnSpan = ColumnSpan;
            newInfo.RowSpan = RowSpan;
            newInfo.Widths = Widths;
            newInfo.FixedData = FixedData;
            newInfo.IsOnDemandClonedObject = true;
            newInfo.IsHeader = IsHeader;
            if (ItemModel.HasVisualization)
                newInfo.TablixModel.HasVisualization = true;
            if (!TablixModel.OnDemandCellInfo.ContainsKey(key))
            {
                TablixModel.OnDemandCellInfo.Add(key, newInfo);
            }
            return newInfo;
        }
        /// <summary>
        /// Disposes the item model's evaluated key collection and objects
        /// </summary>
        public void DisposeEvalObjects()
        {
            try
            {
                if (ItemModel != null && ItemModel.Model != null && ItemModel.Model.EnableVirtualEvaluation)
                {
                    ItemModel.DisposeEvalObjects();
                    Border = null;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns the TablixCellEvalInfo instance from the collection, if the instance is not available then a new instance will be added to the collection.
        /// </summary>
        /// <param name="tablixModel"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        TablixCellEvalInfo GetTablixCellEvalInfo(TablixModel tablixModel, int row, int column)
        {
            TablixRow r = tablixModel.Data[row];
            if (column >= r.CellEvalInfo.Count)
            {
                for (int j = r.CellEvalInfo.Count; j <= column; j++)
                    r.CellEvalInfo.Add(null);
            }
            TablixCellEvalInfo cellEval = r.CellEvalInfo[column];
            if (cellEval == null)
            {
                cellEval = new TablixCellEvalInfo();
                r.CellEvalInfo[column] = cellEval;
                return cellEval;
            }
            return cellEval;
        }
        /// <summary>
        /// Evaluates the current model
        /// </summary>
        /// <param name="tablixModel"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public void EvaluateCellInfo(TablixModel tablixModel, int row, int column)
        {
            tablixModel.Model.PushData();
            TablixCellEvalInfo cellEval = GetTablixCellEvalInfo(tablixModel, row, column);
            cellEval.GroupEvaulatedValueInfo = tablixModel.lastEvaulatedValueInfo;
            GroupEvaulatedValueInfo dsInfo = cellEval.GroupEvaulatedValueInfo;
            if (dsInfo != null)
            {
                this.ItemModel.Model.ExpressionEngine.Data = dsInfo.DataSource;
                if (this.ItemModel.ModelType != ModelType.TextBoxModel && this.ItemModel.ModelType != ModelType.LineModel && this.ItemModel.ModelType != ModelType.ImageModel && this.ItemModel.ModelType != ModelType.SubReportModel)
                {
                    object ds = dsInfo.DataSource;
                    if (ds != null && !(ds is IList))
                    {
                        List<object> items = new List<object>();
                        items.Add(dsInfo.DataSource);
                        ds = items;
                    }
                    if (this.ItemModel.ModelType == ModelType.RectangleModel && this.ItemModel.ReportItemModelers != null)
                    {
                        this.ItemModel.ParentModel = tablixModel;
                        foreach (IReportItemModeler model in this.ItemModel.ReportItemModelers)
                        {
                            if (model != null)
                                model.DataSource = null;
                        }
                    }
                    this.ItemModel.DataSource = ds;
                }
            }
            this.ItemModel.Evaluate();
            if (this.ItemModel.HasRenderFormat)
                TablixModel.HasRenderFormat = true;

            if (TablixModel.Model.Globals.RenderFormat.Name == "RPL" && TablixModel.Model.EnableSearchTxt)
            {
                if (this.ItemModel.ModelType == ModelType.TextBoxModel)
                {
                    TablixModel.Model.SearchSB.Append(TablixModel.Name + "|-|" + row + "|-|" + column + "|-|" + ((TextboxModel)this.ItemModel).TotalRunText + "@");
                }
                else if (this.ItemModel.ModelType == ModelType.RectangleModel && this.ItemModel.ReportItemModelers != null)
                {
                    foreach (IReportItemModeler model in this.ItemModel.ReportItemModelers)
                    {
                        if (model.ModelType == ModelType.TextBoxModel)
                        {
                            TablixModel.Model.SearchSB.Append(TablixModel.Name + "|-|" + row + "|-|" + column + "|-|" + ((TextboxModel)model).TotalRunText + "@");
                        }
                    }
                }
                if (TablixModel.Model.SearchSB.Length >= 50000000)
                {
                    TablixModel.Model.CreateSearchTextFile();
                    TablixModel.Model.SearchSB.Clear();
                }
            }
            tablixModel.Model.PopData();
            tablixModel.Model.AddToggleItems(this, row, column);
            if (this.ItemModel.Model.EnableVirtualEvaluation)
            {
                cellEval.EvalItem = this.ItemModel.GetReportItemEvaluationItems();
                DisposeEvalObjects();
                return;
            }
            UpdateCellBorder();
        }
        /// <summary>
        /// Evaluates the cell for Excel
        /// </summary>
        /// <param name="groupEvaulatedValueInfo"></param>
        /// <param name="model"></param>
        public void EvaluatedExcelCell(GroupEvaulatedValueInfo groupEvaulatedValueInfo, IReportItemModeler model)
        {
            //Enable Virtual Evaluation
            if (this.ItemModel != null && this.ItemModel.Model != null && this.ItemModel.Model.EnableVirtualEvaluation)
            {
                TablixModel.Model.IgnoreChildItemPropertiesEvalCall = true;
                CacheDataSetName = this.ItemModel.Model.ExpressionEngine.DataSetName;
                TablixModel.Model.PushData();
                TablixModel.Model.PushReportDataSetEngine(TablixModel.DataSetName);
                this.ItemModel.Model.ExpressionEngine.DataSetName = TablixModel.DataSetName;
                cacheFieldValues = this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues;
                if (groupEvaulatedValueInfo != null)
                {
                    this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues = groupEvaulatedValueInfo.FieldValues;
                    this.ItemModel.Model.ExpressionEngine.Data = groupEvaulatedValueInfo.DataSource;
                }
                model.EvaluateItemProperties();
                TablixModel.Model.PopData();
                TablixModel.Model.PopReportDataSetEngine(TablixModel.DataSetName);
            }
        }
        /// <summary>
        /// Disposes the item model's evaluated datas
        /// </summary>
        public void DisposeEvalObjectsExcelCell()
        {
            TablixModel.Model.IgnoreChildItemPropertiesEvalCall = false;
            this.ItemModel.Model.ExpressionEngine.DataSetName = CacheDataSetName;
            CacheDataSetName = null;
        }
        /// <summary>
        /// Evaluates the model items in case of virtual evaluation on
        /// </summary>
        /// <param name="tablixModel"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public void Evaluate(TablixModel tablixModel, int row, int column)
        {
            Evaluate(tablixModel, row, column, true);
        }
        /// <summary>
        /// Evaluates the model items in case of virtual evaluation on
        /// </summary>
        /// <param name="tablixModel"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="evalProperties"></param>
        /// <returns></returns>
        public GroupEvaulatedValueInfo Evaluate(TablixModel tablixModel, int row, int column, bool evalProperties)
        {
            GroupEvaulatedValueInfo dsInfo = null;
            string previousDS = null;
            if (this.ItemModel != null)
            {
                if (tablixModel.Model.EnableVirtualEvaluation)
                {
                    TablixRow r = tablixModel.Data[row];
                    TablixCellEvalInfo cellEval = r.CellEvalInfo[column];
                    if (cellEval != null)
                    {
                        this.ItemModel.SetEvalItems(cellEval.EvalItem);
                        dsInfo = cellEval.GroupEvaulatedValueInfo;
                        if (evalProperties)
                        {
                            previousDS = tablixModel.Model.ExpressionEngine.DataSetName;
                            tablixModel.Model.PushData();
                            tablixModel.Model.PushReportDataSetEngine(tablixModel.DataSetName);
                            if (!string.IsNullOrEmpty(tablixModel.DataSetName))
                            {
                                tablixModel.Model.ExpressionEngine.DataSetName = tablixModel.DataSetName;
                            }
                            if (dsInfo != null)
                            {
                                this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues = dsInfo.FieldValues;
                                this.ItemModel.Model.ExpressionEngine.Data = dsInfo.DataSource;
                            }
                        }
                        if (this.ItemModel != null && this.ItemModel.ModelType == ModelType.TextBoxModel)
                        {
                            this.ItemModel.ActualHeight = cellEval.Height;
                            this.ItemModel.ActualWidth = cellEval.Width;
                        }
                    }
                    if (tablixModel.Model.DisablePageSplitting)
                    {
                        if (cellEval != null && cellEval.EvalItem == null)
                        {
                            this.ItemModel.Height = this.ItemModel.ReportItem.Height.PixelValue;
                            this.ItemModel.Width = this.ItemModel.ReportItem.Width.PixelValue;
                        }
                    }
                    if (evalProperties && cellEval != null)
                    {
                        EvaluateItemProperties();
                        tablixModel.Model.ExpressionEngine.DataSetName = previousDS;
                        tablixModel.Model.PopReportDataSetEngine(tablixModel.DataSetName);
                        tablixModel.Model.PopData();
                    }
                }
                else if (this.ItemModel.HasCumulative)
                {
                    EvaluateItemProperties();
                }
            }
            return dsInfo;
        }
        /// <summary>
        /// Sets the size and item with the evaluated values
        /// </summary>
        /// <param name="tablixModel"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public void SetUpdateEvalItemsSize(TablixModel tablixModel, int row, int column)
        {
            try
            {
                SetEvalItems(tablixModel, row, column);
                if (tablixModel.Model.EnableVirtualEvaluation && this.ItemModel != null)
                {
                    this.ItemModel.EvaluateUpdateSizeItemProperties();
                }
            }
            catch (Exception ex)
            {
                var item = this.ItemModel as ReportItemModeler;
                if (ex is ReportException)
                {
                    item.AddExceptionDetails((ex as ReportException).ErrorInformation);
                }
                else
                {
                    var reportException = ReportUtil.UpdateException((TablixModel != null ? TablixModel.Model.CommonProperties : null), "RE0559", null, ItemModel.Name, null, null, null, ex.StackTrace, ex, null, null);
                    item.AddExceptionDetails(reportException.ErrorInformation);
                }
                item.SetErrorInformation("RE0560");
            }
        }

        /// <summary>
        /// Set the evaluated items
        /// </summary>
        /// <param name="tablixModel"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public void SetEvalItems(TablixModel tablixModel, int row, int column)
        {
            if (tablixModel.Model.EnableVirtualEvaluation)
            {
                tablixModel.Model.PushData();
                tablixModel.Model.PushReportDataSetEngine(tablixModel.DataSetName);
                TablixRow r = tablixModel.Data[row];
                TablixCellEvalInfo cellEval = r.CellEvalInfo[column];
                if (cellEval != null)
                {
                    GroupEvaulatedValueInfo dsInfo = cellEval.GroupEvaulatedValueInfo;
                    cacheFieldValues = this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues;
                    if (dsInfo != null)
                    {
                        this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues = dsInfo.FieldValues;
                        this.ItemModel.Model.ExpressionEngine.Data = dsInfo.DataSource;
                    }
                    ReportItemEvaluationItems evalM = cellEval.EvalItem;
                    if (evalM != null)
                    {
                        this.ItemModel.SetEvalItems(evalM);
                    }
                    else if (this.ItemModel != null && this.ItemModel.ModelType == ModelType.TextBoxModel)
                    {
                        this.ItemModel.ActualHeight = cellEval.Height;
                        this.ItemModel.ActualWidth = cellEval.Width;
                    }
                    Height = cellEval.Height;
                    Width = cellEval.Width;
                }
            }
        }
        /// <summary>
        /// Update the evaluated items
        /// </summary>
        /// <param name="tablixModel"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public void UpdateEvalItems(TablixModel tablixModel, int row, int column)
        {
            if (tablixModel.Model.EnableVirtualEvaluation)
            {
                tablixModel.Model.PopData();
                tablixModel.Model.PopReportDataSetEngine(tablixModel.DataSetName);
                TablixRow r = tablixModel.Data[row];
                TablixCellEvalInfo cellEval = r.CellEvalInfo[column];
                if (cellEval != null)
                {
                    this.ItemModel.Model.ExpressionEngine.ExpressionFieldValues = cacheFieldValues;
                    cacheFieldValues = null;
                    ReportItemEvaluationItems evalM = cellEval.EvalItem;
                    if (evalM != null)
                    {
                        this.ItemModel.GetEvalItems(evalM);
                    }
                    cellEval.Height = Height;
                    cellEval.Width = Width;
                }
                DisposeEvalObjects();
            }
        }
        /// <summary>
        /// Evaluates the item's properties
        /// </summary>
        public void EvaluateItemProperties()
        {
            var item = ItemModel as ReportItemModeler;
            try
            {
                ItemModel.EvaluateItemProperties();
                if (this.ItemModel.HasError(this.ItemModel.ErrorInformation))
                {
                    return;
                }
                if (!this.ItemModel.Model.DisableStyleEval)
                {
                    UpdateCellBorder();
                }
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    item.AddExceptionDetails((ex as ReportException).ErrorInformation);
                }
                else
                {
                    var reportException = ReportUtil.UpdateException((TablixModel != null ? TablixModel.Model.CommonProperties : null), "RE0559", null, ItemModel.Name, null, null, null, ex.StackTrace, ex, null, null);
                    item.AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            item.SetErrorInformation("RE0560");
        }
        /// <summary>
        /// Evaluates the item's border properties
        /// </summary>
        public void EvaluateItemBorder()
        {
            try
            {
                this.ItemModel.EvaluateItemBorder();
                if (this.ItemModel.HasError(this.ItemModel.ErrorInformation))
                {
                    return;
                }
                if (!this.ItemModel.Model.DisableStyleEval)
                {
                    UpdateCellBorder();
                }
            }
            catch { }
        }
        /// <summary>
        /// Updates the cell properties with the evaluated properties
        /// </summary>
        public void UpdateCellBorder()
        {
            BorderExpval border = null;
            if (!this.ItemModel.Hidden && !this.ItemModel.HasError(this.ItemModel.ErrorInformation))
            {
                if (this.ItemModel is TextboxModel)
                {
                    border = ((TextboxModel)this.ItemModel).TextBoxProperties.Border;
                }
                else if (this.ItemModel is RectangleModel)
                {
                    border = ((RectangleModel)this.ItemModel).RectItemExpPro.Border;
                }
                else if (this.ItemModel is ImageModel)
                {
                    border = ((ImageModel)this.ItemModel).ImageProperties.Border;
                }
                else if (this.ItemModel is SubReportModel)
                {
                    border = ((SubReportModel)this.ItemModel).SubReportItemExpVal.Border;
                }
                else if (this.ItemModel is GaugeModel)
                {
                    border = ((GaugeModel)this.ItemModel).GaugePanelProperties.Border;
                }
                else if (this.ItemModel is MapModel)
                {
                    border = ((MapModel)this.ItemModel).MapProperties.Border;
                }
                else if (this.ItemModel is ChartModel)
                {
                    border = ((ChartModel)this.ItemModel).ChartProperties.Border;
                }
                else if (this.ItemModel is CustomReportItemModel)
                {
                    border = ((CustomReportItemModel)this.ItemModel).ItemProperties.Border;
                }
                else if (this.ItemModel is TablixModel)
                {
                    border = ((TablixModel)this.ItemModel).BorderExpVal;
                }

            }
            this.Border = border;
        }
    }
    /// <summary>
    /// Contains the tablix cell info of one row
    /// </summary>
    [JsonArray]
    class GroupRow : List<TablixCellInfo>
    {
        /// <summary>
        /// Gets or sets row number
        /// </summary>
        [JsonProperty]
        public int RowNumber { get; set; }
        /// <summary>
        /// Clones the current instance
        /// </summary>
        /// <returns></returns>
        public GroupRow Clone()
        {
            GroupRow gr = new GroupRow();
            foreach (TablixCellInfo g in this)
            {
                gr.Add(g);
            }
            return gr;
        }
    }
    /// <summary>
    /// Contains the tablix cell info of one column
    /// </summary>
    [JsonObject]
    class GroupColumn
    {
        /// <summary>
        /// Gets or sets the column index of the tablix member
        /// </summary>
        [JsonProperty]
        public int TablixMemberColumnIndex { get; set; }
    }
    /// <summary>
    /// Contains the tablix group information
    /// </summary>
    [JsonObject]
    class GroupInfo : BaseGroupInfo
    {
        /// <summary>
        /// Gets or sets the value to determine whether the group is the toggling group
        /// </summary>
        [JsonProperty]
        public bool IsToggle { get; set; }
        /// <summary>
        /// Gets or sets recursive parent exp value
        /// </summary>
        [JsonProperty]
        public string RecursiveParent { get; set; }
        /// <summary>
        /// Gets or sets the row cell info
        /// </summary>
        [JsonProperty]
        public GroupRow Row { get; set; }
        /// <summary>
        /// Gets or sets the column cell info
        /// </summary>
        [JsonProperty]
        public GroupColumn Column { get; set; }
        /// <summary>
        /// Gets or sets the row group info
        /// </summary>
        [JsonProperty]
        public GroupInfoCollection Groups { get; set; }
        /// <summary>
        /// Gets or sets the column group info
        /// </summary>
        [JsonProperty]
        public GroupInfoCollection ColumnGroups { get; set; }
        /// <summary>
        /// Gets or sets the header cell info
        /// </summary>
        [JsonProperty]
        public TablixCellInfo HeaderInfo { get; set; }
        /// <summary>
        /// Gets or sets the group header level
        /// </summary>
        [JsonProperty]
        public int HeaderLevel { get; set; }
        /// <summary>
        /// Gets or sets the group break
        /// </summary>
        [JsonProperty]
        public PageBreakExp GroupBreakExp { get; set; }
        /// <summary>
        /// Gets or sets the evaluated group break
        /// </summary>
        [JsonProperty]
        public BreakLocation GroupBreak { get; set; }
        /// <summary>
        /// Gets or sets the keep with the group
        /// </summary>
        [JsonProperty]
        public KeepWithGroup KeepWithGroup { get; set; }
        /// <summary>
        /// Gets or sets a value to determine whether the data size should be calculating to header or not
        /// </summary>
        [JsonProperty]
        public bool FixedData { get; set; }
        /// <summary>
        /// Determines whether the group is evaluated or not
        /// </summary>
        public bool IsGroupEvaluated { get; set; }
        /// <summary>
        /// Gets or sets whether to keep the group together or not
        /// </summary>
        [JsonProperty]
        public bool KeepTogether { get; set; }
        /// <summary>
        /// Gets or sets whether the data or row is adjacent to the previous page.
        /// </summary>
        [JsonProperty]
        public bool IsAdjacentGroup { get; set; }
        /// <summary>
        /// Gets or sets whether to repeat the group on the new page or not
        /// </summary>
        [JsonProperty]
        public bool RepeatOnNewPage { get; set; }
        /// <summary>
        /// Gets or sets whether the group evaluation is starter or not 
        /// </summary>
        [JsonProperty]
        public bool GroupEvalStarted { get; set; }
        /// <summary>
        /// Gets or sets whether the group evaluation is done or not
        /// </summary>
        [JsonProperty]
        public bool GroupEvalCompleted { get; set; }
        /// <summary>
        /// Gets or sets the expression value of the hidden property
        /// </summary>
        [JsonProperty]
        public string Hidden { get; set; }
        /// <summary>
        /// Gets or sets the toggle item of the group
        /// </summary>
        [JsonProperty]
        public string ToggleItem { get; set; }
        /// <summary>
        /// Gets or sets the group's page name expression
        /// </summary>
        [JsonProperty]
        public string PageNameExp { get; set; }
        /// <summary>
        /// Gets or sets the group's page name
        /// </summary>
        [JsonProperty]
        public string PageName { get; set; }
        /// <summary>
        /// Gets or sets the child groups of the current group
        /// </summary>
        [JsonProperty]
        public override List<BaseGroupInfo> BasicGroups
        {
            get
            {
                List<BaseGroupInfo> bgl = new List<BaseGroupInfo>();
                foreach (BaseGroupInfo bg in Groups)
                {
                    bgl.Add(bg);
                }
                return bgl;
            }
        }
        /// <summary>
        /// Initializes a new instance of the GroupInfo class.
        /// </summary>
        public GroupInfo()
        {
            Groups = new GroupInfoCollection();
            HeaderLevel = 0;
        }
    }
    /// <summary>
    /// Describes the TablixPageInfo class
    /// </summary>
    [JsonObject]
    class TablixPageInfo : ReportPageInfo
    {
        /// <summary>
        /// Gets or sets the row indices
        /// </summary>
        [JsonProperty]
        internal List<SizeWH> RowIndices { get; set; }
        /// <summary>
        /// Gets or sets the name of the page
        /// </summary>
        [JsonProperty]
        public string PageName { get; set; }
        /// <summary>
        /// Gets or sets the column indices
        /// </summary>
        [JsonProperty]
        internal List<SizeWH> ColumnIndices { get; set; }
    }
    /// <summary>
    /// Describes the ColumnInfo class
    /// </summary>
    [JsonObject]
    class ColumnInfo
    {
        /// <summary>
        /// Gets the width of the column
        /// </summary>
        [JsonProperty]
        internal double Width { get; set; }
        /// <summary>
        /// Gets the indices of the child columns
        /// </summary>
        [JsonProperty]
        internal List<SizeWH> ColumnIndices { get; set; }
        /// <summary>
        /// Gets the coverend ranges of the columns
        /// </summary>
        [JsonProperty]
        public List<CoveredCellRange> CoveredRanges { get; set; }
    }
}
