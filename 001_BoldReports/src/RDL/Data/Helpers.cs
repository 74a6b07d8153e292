/*
 * Holds serializable state for rendering and viewing reports: data set and data source
 * descriptions, parameter details, performance limits, drill-through, interactive sort and toggle
 * records, document map and bookmark entries, and the results returned for parameters and data
 * items. Most types are plain property holders marked for Json.NET so they can be written and
 * restored with viewer state. A few types carry Dispose methods that only clear collections and
 * drop references so large object graphs can be released early. A static writer appends text lines
 * to a file under the web application's App_Data folder. A task completion source can be completed
 * repeatedly because it swaps in a fresh source after each result.
 */
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.Web.ReportViewer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.SessionState;
using SD = System.Drawing;


namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Describes one data set by name, with the parameters listed against it and two flags
    /// recording whether it serves parameters and whether it is used.
    /// </summary>
    [JsonObject]
    internal class DataSetInfo
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public List<string> DependentParameters { get; set; }

        [JsonProperty]
        public bool IsParamaterDataSet { get; set; }

        [JsonProperty]
        public bool IsUsedDataSet { get; set; }
    }



    /// <summary>
    /// With JsonObject in its default opt-out mode, every public property here is written when an
    /// instance is serialized, ConnectionString included.
    /// </summary>
    [JsonObject]
    internal class DataSourceInfo
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string ConnectionString { get; set; }

        [JsonProperty]
        public List<string> DependentParameters { get; set; }
        
        [JsonProperty]
        public bool IsShared { get; set; }
    }

    /// <summary>
    /// Value, Label and DefaultValues are object lists, so one record can hold values of any
    /// ParamType, and a multi-value parameter keeps several entries in the same list.
    /// </summary>
    [JsonObject]
    public class ParameterInformation
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public bool IsMultiValue { get; set; }

        [JsonProperty]
        public bool AllowBlank { get; set; }

        [JsonProperty]
        public bool Nullable { get; set; }

        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public List<string> DependentDataSets { get; set; }

        [JsonProperty]
        public List<string> DependentParameters { get; set; }

        [JsonProperty]
        public List<Object> Value { get; set; }

        [JsonProperty]
        public List<Object> Label { get; set; }
        
        [JsonProperty]
        public Web.ParamType DataType { get; set; }

        [JsonProperty]
        public IList<Web.ValidValue> ValidValues { get; set; }

        [JsonProperty]
        public string Prompt { get; set; }

        [JsonProperty]
        public bool IsModified { get; set; }

        [JsonProperty]
        public List<object> DefaultValues { get; set; }

    }

    /// <summary>
    /// A named variable whose value is held as text, with Writable recording whether it may be
    /// changed.
    /// </summary>
    [JsonObject]
    internal class VariableExp
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Value { get; set; }

        [JsonProperty]
        public bool Writable { get; set; }
    }

    /// <summary>
    /// Pairs a tablix group with a numeric size.
    /// </summary>
    [JsonObject]
    internal class TableGroupInfo
    {
        [JsonProperty]
        public TablixGroupInfo GroupInfo { get; set; }

        [JsonProperty]
        public double Size { get; set; }
    }

    /// <summary>
    /// Each setting is stored in a private field that also carries JsonProperty, so Json.NET writes
    /// both the field and its property under separate keys; on deserialization either key sets the
    /// same field, and whichever is read last wins.
    /// </summary>
    [JsonObject]
    public class PerformanceSetting
    {
        /// <summary>
        /// Defaults to 1000 when no value is assigned or read from JSON.
        /// </summary>
        [JsonProperty]
        private int _fetchLimit = 1000;


        /// <summary>
        /// Maximum data count to be fetched from the data-source at a time.
        /// </summary>
        [JsonProperty]
        public int FetchLimit
        {
            get
            {
                return _fetchLimit;
            }
            set
            {
                _fetchLimit = value;
            }
        }

        /// <summary>
        /// Stays at zero unless assigned.
        /// </summary>
        [JsonProperty]
        int _renderLimit;

        [JsonProperty]
        internal int RenderLimit
        {
            get
            {
                return _renderLimit;
            }
            set
            {
                _renderLimit = value;
            }
        }

        /// <summary>
        /// Defaults to 100 when no value is assigned.
        /// </summary>
        [JsonProperty]
        int _dataLimitPerEvaluation = 100;

        /// <summary>
        /// Number of data process at a time.
        /// </summary>
        [JsonProperty]
        internal int DataLimitPerEvaluation
        {
            get
            {
                return _dataLimitPerEvaluation;
            }
            set
            {
                _dataLimitPerEvaluation = value;
            }
        }

        /// <summary>
        /// False by default.
        /// </summary>
        [JsonProperty]
        bool _smartRendering;

        [JsonProperty]
        internal bool SmartRendering
        {
            get
            {
                return _smartRendering;
            }
            set
            {
                _smartRendering = value;
            }
        }

        /// <summary>        
        /// If it is true, string will be grow dynamically newline will be occur for long string.
        /// Otherwise, string will display in single line.
        /// </summary>
        [JsonProperty]
        bool _autoGrowText;

        [JsonProperty]
        public bool AutoGrowText
        {
            get
            {
                return _autoGrowText;
            }
            set
            {
                _autoGrowText = value;
            }
        }

        /// <summary>
        /// Defaults to true, unlike the other flags in this class, which start false.
        /// </summary>
        [JsonProperty]
        bool _virtualEvaluation = true;

        /// <summary>        
        /// If it is true, report items values will be evaluate on virtually.
        /// </summary>
        [JsonProperty]
        public bool VirtualEvaluation
        {
            get
            {
                return _virtualEvaluation;
            }
            set
            {
                _virtualEvaluation = value;
            }
        }

        /// <summary>
        /// Holds the default value of PageCreation until assigned.
        /// </summary>
        [JsonProperty]
        PageCreation _pageCreation;

        /// <summary>
        /// Page atomatically created.
        /// </summary>
        [JsonProperty]
        public PageCreation PageCreation
        {
            get
            {
                return _pageCreation;
            }
            set
            {
                _pageCreation = value;
            }
        }

    }

    [JsonObject]
    internal class GroupIndexer
    {
        /// <summary>
        /// Index of the Group
        /// </summary>
        [JsonProperty]
        public static int Index
        {
            get;
            set;
        }
    }

    [JsonObject]
    internal class DrillThroughModel
    {
        [JsonProperty]
        internal ReportModel ParentModel
        {
            get;

            set;
        }
        [JsonProperty]
        internal ReportModel ChildModel
        {
            get;

            set;
        }

        /// <summary>
        /// Builds a new instance whose ParentModel and ChildModel both refer to the given model;
        /// the current instance's own properties are not read. The result is typed as object, so
        /// callers cast it back.
        /// </summary>
        public object Clone(ReportModel model)
        {
            DrillThroughModel cloneModel = new DrillThroughModel();
            cloneModel.ParentModel = model;
            cloneModel.ChildModel = model;
            return cloneModel;
        }
    }

    /// <summary>
    /// Names a target report and the parameters passed to it, each as a name, an untyped value and
    /// an Omit string.
    /// </summary>
    [JsonObject]
    internal class DrillthroughInfo
    {
        [JsonProperty]
        public string ReportName { get; set; }

        [JsonProperty]
        public List<DrillReportParameter> ReportParameters { get; set; }
    }

    [JsonObject]
    internal class UserSortInfo
    {
        [JsonProperty]
        public SortDirection SortDirection { get; set; }

        [JsonProperty]
        public SortDirection DefaultSortDirection { get; set; }

        [JsonProperty]
        public string DataRegionName { get; set; }

        [JsonProperty]
        public bool CanUpdate { get; set; }

        [JsonProperty]
        public UserSort UserSort { get; set; }

        [JsonProperty]
        public List<DataSetGroupInfo> Groups { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Starts with an empty Groups list, no default sort direction and updates allowed;
        /// SortDirection and the remaining properties keep their type defaults.
        /// </summary>
        public UserSortInfo()
        {
            this.Groups = new List<DataSetGroupInfo>();
            this.DefaultSortDirection = SortDirection.None;
            this.CanUpdate = true;
        }
    }

    [JsonObject]
    internal class ToggleCell
    {
        [JsonProperty]
        public int RowIndex { get; set; }

        [JsonProperty]
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Excluded from JSON, so after a round trip only TabllixModelId remains and this reference
        /// is null.
        /// </summary>
        [JsonIgnore]
        public BoldReports.RDL.ItemModel.TablixModel TablixModel { get; set; }

        [JsonProperty]
        public int TabllixModelId { get; set; }

    }

    [JsonObject]
    internal class ReportToggleInfo
    {
        [JsonProperty]
        public bool State { get; set; }

        [JsonProperty]
        public List<TablixGroupInfo> Groups { get; set; }

        [JsonProperty]
        public List<IReportItemModeler> ReportItems { get; set; }

        [JsonProperty]
        public List<ToggleCell> TablixCells { get; set; }

        /// <summary>
        /// Creates all three lists empty so groups, report items and cells can be added without
        /// null checks.
        /// </summary>
        public ReportToggleInfo()
        {
            this.Groups = new List<TablixGroupInfo>();
            this.ReportItems = new List<IReportItemModeler>();
            this.TablixCells = new List<ToggleCell>();
        }

        public ReportToggleInfo(string name)
        {
            this.Groups = new List<TablixGroupInfo>();
            this.ReportItems = new List<IReportItemModeler>();
            this.TablixCells = new List<ToggleCell>();
        }
    }

    [JsonObject]
    internal class DrillReportParameter
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public object Value { get; set; }

        [JsonProperty]
        public string Omit { get; set; }
    }

    [JsonObject]
    internal class ToggleKey
    {
        [JsonProperty]
        public int CurrentIndex { get; set; }

        [JsonProperty]
        public int GroupIndex { get; set; }

        [JsonProperty]
        public KeysCalculationValues CurrentGroupKey { get; set; }

        [JsonProperty]
        public List<int> ToggleKeys { get; set; }

        /// <summary>
        /// Only ToggleKeys is created here; CurrentGroupKey stays null and both indexes start at
        /// zero.
        /// </summary>
        public ToggleKey()
        {
            this.ToggleKeys = new List<int>();
        }
    }
    [JsonObject]
    internal class DocumentMapNode
    {
        [JsonProperty]
        public List<DocumentMapInfo> NodeInfo { get; set; }

        public DocumentMapNode()
        {
            this.NodeInfo = new List<DocumentMapInfo>();
        }

        /// <summary>
        /// Clears and then drops the entry list; the contained DocumentMapInfo objects are removed
        /// without their own Dispose being called. Afterwards NodeInfo is null, so adding entries
        /// needs a new list first.
        /// </summary>
        internal void Dispose()
        {
            if (this.NodeInfo != null)
            {
                this.NodeInfo.Clear();
                this.NodeInfo = null;
            }
        }
    }


    [JsonObject]
    public class FontSettings
    {
        [JsonProperty]
        public string BasePath { get; set; }

        /// <summary>
        /// Internal and without JsonProperty, so only BasePath is serialized and the font streams
        /// never appear in JSON.
        /// </summary>
        internal Dictionary<string, System.IO.Stream> Fonts { get; set; }

        /// <summary>
        /// Empties and drops the font map and clears BasePath; the streams held in the map are not
        /// closed by this method.
        /// </summary>
        public void Dispose()
        {
            if (this.Fonts != null)
            {
                this.Fonts.Clear();
                this.Fonts = null;
            }
            this.BasePath = null;
        }

    }

    [JsonObject]
    internal class DocumentMapInfo
    {
        [JsonProperty]
        public string Lable { get; set; }

        [JsonProperty]
        public string ItemName { get; set; }

        [JsonProperty]
        public bool IsTablixChild { get; set; }

        [JsonProperty]
        public ReportItemModeler ReportItem { get; set; }

        [JsonProperty]
        public int PageNo { get; set; }

        [JsonProperty]
        public DocumentMapNode Node { get; set; }

        [JsonProperty]
        public BoldReports.RDL.Internal.ModelType ModelType { get; set; }

        [JsonProperty]
        public CellPositionInfo PositionInfo { get; set; }

        /// <summary>
        /// Resets the text and page fields and disposes the child node, which empties its list one
        /// level down; ModelType is left unchanged.
        /// </summary>
        internal void Dispose()
        {
            this.Lable = null;
            this.ItemName = null;
            this.IsTablixChild = false;
            this.PageNo = 0;
            if (Node != null)
            {
                this.Node.Dispose();
                this.Node = null;
            }
            if (ReportItem != null)
            {
                this.ReportItem = null;
            }
            if (PositionInfo != null)
            {
                this.PositionInfo = null;
            }
        }

    }

    [JsonObject]
    public class BookmarkInfo
    {
        [JsonProperty]
        public string Bookmark { get; set; }

        [JsonProperty]
        public string ItemName { get; set; }

        [JsonProperty]
        public string ContainerName { get; set; }

        [JsonProperty]
        public bool IsTablixChild { get; set; }

        [JsonProperty]
        public int PageNo { get; set; }

        [JsonProperty]
        public int RowNo { get; set; }

        [JsonProperty]
        public int ColumnNo { get; set; }

        [JsonProperty]
        public double LeftPosition { get; set; }

        [JsonProperty]
        public double TopPosition { get; set; }

        /// <summary>
        /// Clears only the text fields; page, row, column and position values keep their numbers.
        /// </summary>
        public void Dispose()
        {
            this.ItemName = null;
            this.Bookmark = null;
            this.ContainerName = null;
        }

    }
    /// <summary>
    /// Locates an entry inside a tablix by its name plus row and column numbers.
    /// </summary>
    [JsonObject]
    internal class CellPositionInfo
    {
        [JsonProperty]
        public string TablixName { get; set; }

        [JsonProperty]
        public int RowNo { get; set; }

        [JsonProperty]
        public int ColNo { get; set; }
    }

    /// <summary>
    /// TaskStatus is plain text rather than the task library's status enum, so its value is not
    /// tied to the state of TaskDetails.
    /// </summary>
    public class ThreadManage
    {
        #region Poperties
        public System.Threading.Thread ThreadDetails { get; set; }

        public System.Threading.Tasks.Task TaskDetails { get; set; }

        public string TaskStatus { get; set; }
        #endregion
    }

    /// <summary>
    /// Links a data set name to a task.
    /// </summary>
    public class DatasetTaskLibrary
    {
        #region Poperties
        public string DatasetName { get; set; }

        public System.Threading.Tasks.Task TaskDetails { get; set; }
        #endregion
    }
    /// <summary>
    /// The JsonProperty names fix the JSON keys, including hyphenated ones such as chart-data,
    /// data-rows and selected-item. IsTypeModified carries no attribute, so it is written under its
    /// C# name. The nullable flags are written as null when unset under Json.NET's default null
    /// handling. Values, Lables and SelectedItems are plain string lists.
    /// </summary>
    public class ReportDataResult
    {
        /// <summary>
        /// Gets/Sets type information
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Gets/Sets parameter name information
        /// </summary>
        [JsonProperty("prompt")]
        public string Prompt { get; set; }

        /// <summary>
        /// Gets/Sets name information
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets/Sets IsTypeModified
        /// </summary>
        public bool? IsTypeModified { get; set; }

        /// <summary>
        /// Gets/Sets IsMultiValue
        /// </summary>
        [JsonProperty("multiselect")]
        public bool? IsMultiselect { get; set; }

        /// <summary>
        /// Gets/Sets Nullable
        /// </summary>
        [JsonProperty("nullable")]
        public bool? Nullable { get; set; }

        /// <summary>
        /// Gets/Sets HasQueryParameter
        /// </summary>
        [JsonProperty("isqueryparameter")]
        public bool? HasQueryParameter { get; set; }

        /// <summary>
        /// Gets/Sets Label information
        /// </summary>
        [JsonProperty("displayname")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets DataType information
        /// </summary>
        [JsonProperty("datatype")]
        public string DataType { get; set; }

        /// <summary>
        /// Gets/Sets ChartData information when the datatype is chart.
        /// </summary>
        [JsonProperty("chart-data")]
        public string ChartData { get; set; }

        /// <summary>
        /// Gets/Sets GaugeData information when the datatype is guage.
        /// </summary>
        [JsonProperty("gauge-data")]
        public string GaugeData { get; set; }

        /// <summary>
        /// Gets/Sets MapData information when the datatype is map.
        /// </summary>
        [JsonProperty("map-data")]
        public string MapData { get; set; }

        /// <summary>
        /// Gets/Sets parameter value information.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        /// <summary>
        /// Gets sets format information.
        /// </summary>
        [JsonProperty("format")]
        public string Format { get; set; }

        /// <summary>
        /// Gets sets aggregation information.
        /// </summary>
        [JsonProperty("aggregation")]
        public string Aggregate { get; set; }

        /// <summary>
        /// Gets sets data columns information.
        /// </summary>
        [JsonProperty("data-columns")]
        public List<object> DataColumns { get; set; }

        /// <summary>
        /// Gets sets data rows information.
        /// </summary>
        [JsonProperty("data-rows")]
        public List<object> DataRows { get; set; }

        /// <summary>
        /// Gets/Sets valid values information
        /// </summary>
        [JsonProperty("values")]
        public IList<string> Values { get; set; }

        /// <summary>
        /// Gets/Sets labels information
        /// </summary>
        [JsonProperty("lables")]
        public IList<string> Lables { get; set; }

        /// <summary>
        /// Gets/Sets selected values information.
        /// </summary>
        [JsonProperty("selected-item")]
        public IList<string> SelectedItems { get; set; }
    }

    [JsonObject]
    internal static class ReportLogWriter
    {
        private static readonly object logLock = new object();

        /// <summary>
        /// The path comes from the current request's server mapping of App_Data, so
        /// HttpContext.Current must be set; outside a request, for example on a background thread,
        /// it is null and the call throws. Each call opens the file, writes one line and closes it.
        /// </summary>
        public static void WriteLog(string text)
        {
            string path = System.Web.HttpContext.Current.Server.MapPath("~\\App_Data") + "\\sflog.txt";
            // Creates the file on the first call and appends on later ones; in both branches the
            // using block closes the writer before returning.
            lock (logLock)
            {
                if (!System.IO.File.Exists(path))
                {
                    using (System.IO.StreamWriter sw = System.IO.File.CreateText(path))
                    {
                        sw.WriteLine(text);
                    }
                }
                else
                {
                    using (System.IO.StreamWriter sw = System.IO.File.AppendText(path))
                    {
                        sw.WriteLine(text);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The Task_Completion_Source of the dataset that are not null or
    /// empty and not query parametrized dataset will be registered in the dictionary.
    /// Task can be reset.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ResettableTaskCompletionSource<T>
    {
        /// <summary>
        /// Returns the task of whichever source is current, so a waiter must read this before
        /// SetResult runs; read afterwards, it yields the new task that has not completed yet.
        /// </summary>
        public System.Threading.Tasks.Task<T> Task
        {
            get { return tcs.Task; }
        }

        /// <summary>
        /// Replaces the source, then completes the old one, so each call finishes one wait and
        /// arms the next. For example, the first call completes task A with its result, and Task
        /// then returns task B until the second call completes it.
        /// </summary>
        public void SetResult(T result)
        {
            var completed = tcs;
            tcs = new System.Threading.Tasks.TaskCompletionSource<T>();
            completed.SetResult(result);
        }

        /// <summary>
        /// Starts with one pending source so Task can be read before any result is set.
        /// </summary>
        private System.Threading.Tasks.TaskCompletionSource<T> tcs = new System.Threading.Tasks.TaskCompletionSource<T>();
    }

    [JsonObject]
    internal class CommonProperties
    {
        /// <summary>
        /// Excluded from JSON, so a deserialized instance has no logger until one is assigned.
        /// </summary>
        [JsonIgnore]
        internal Web.IReportLogger Logger { get; set; }

        [JsonProperty]
        internal Dictionary<string, Web.FirewallSettings> FirewallSettings { get; set; }

        [JsonProperty]
        internal Writer.ReportWriter ReportWriter { get; set; }

        /// <summary>
        /// Drops the logger and writer references and leaves FirewallSettings in place; when a
        /// reference is already null, its check skips the assignment.
        /// </summary>
        internal void Dispose()
        {
            if (this.Logger != null)
            {
                this.Logger = null;
            }

            if (this.ReportWriter != null)
            {
                this.ReportWriter = null;
            }
        }
    }
}
