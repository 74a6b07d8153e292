/*
 * Holds serializable tablix grouping state. TablixGroupInfo is one node of a group tree, linked
 * down through Groups and up through ParentGroupInfo, with further BeforeGroups and AfterGroups
 * lists and flags for page breaks, toggling, visibility and size. Row groups add a TablixRow,
 * whose two lists pair each cell's layout (CellInfo) with its evaluated result (CellEvalInfo). The
 * list types at the end serialize as bare JSON arrays.
 */
using System.Collections.Generic;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Processor.Helper;
using Newtonsoft.Json;

namespace BoldReports.RDL.Internal
{
    [JsonObject]
    internal class TablixGroupInfo
    {

        [JsonProperty]
        public bool HasBreak { get; set; }
        [JsonProperty]
        public bool IsUpdateSizeCompleted { get; set; }
        [JsonProperty]
        public bool IsDetailGroup { get; set; }
        [JsonProperty]
        public KeepWithGroup KeepWithGroup { get; set; }
        [JsonProperty]
        public GroupType Type { get; set; }
        [JsonProperty]
        public BreakLocation GroupBreak { get; set; }
        [JsonProperty]
        public double Size { get; set; }
        [JsonProperty]
        public int HeaderLevel { get; set; }
        [JsonProperty]
        public bool RepeatOnNewPage { get; set; }
        [JsonProperty]
        public bool IsGroupEvaluated { get; set; }
        [JsonProperty]
        public GroupInfo Info { get; set; }
        [JsonProperty]
        public bool ResetPageNumber { get; set; }
        [JsonProperty]
        public bool IsToggle { get; set; }
        [JsonProperty]
        public bool KeepTogether { get; set; }
        [JsonProperty]
        public bool IsAdjacentGroup { get; set; }
        [JsonProperty]
        public bool HideIfNoRows { get; set; }
        [JsonProperty]
        public bool IsParantToggleGroup { get; set; }
        [JsonProperty]
        public bool Hidden { get; set; }
        [JsonProperty]
        public int StartIndex { get; set; }
        [JsonProperty]
        public int Count { get; set; }
        [JsonProperty]
        public TablixGroupInfo ParentGroupInfo { get; set; }
        [JsonProperty]
        public TablixCellInfo HeaderInfo { get; set; }
        [JsonProperty]
        public List<TablixGroupInfo> Groups { get; set; }

        [JsonProperty]
        public List<TablixGroupInfo> BeforeGroups { get; set; }
        [JsonProperty]
        public List<TablixGroupInfo> AfterGroups { get; set; }
        [JsonProperty]
        public string PageName { get; set; }
        /// <summary>
        /// Only Groups is created here. BeforeGroups, AfterGroups, ParentGroupInfo and HeaderInfo
        /// stay null until they are assigned, so callers must check them before use.
        /// </summary>
        public TablixGroupInfo()
        {
            this.Groups = new List<TablixGroupInfo>();
        }

    }

    /// <summary>
    /// Adds the row of cells that belongs to a row group; the column-group type adds no data of its
    /// own.
    /// </summary>
    [JsonObject]
    internal class TablixRowGroupInfo : TablixGroupInfo
    {
        [JsonProperty]
        public TablixRow Row { get; set; }
    }

    [JsonObject]
    internal class TablixColumnGroupInfo : TablixGroupInfo
    {

    }

    [JsonObject]
    internal class TablixRow
    {
        /// <summary>
        /// The lists are created only outside serializer mode. When IsSerializer is set they stay
        /// null unless the JSON being read supplies them, so code that indexes a row's lists needs
        /// them filled first.
        /// </summary>
        public TablixRow()
        {
            if (!BoldReports.Base.Utils.ReportUtil.IsSerializer)
            {
                CellEvalInfo = new List<TablixCellEvalInfo>();
                CellInfo = new List<TablixCellInfo>();
            }
        }
        [JsonProperty]
        public List<TablixCellEvalInfo> CellEvalInfo { get; set; }
        [JsonProperty]
        public List<TablixCellInfo> CellInfo { get; set; }
      
        internal void Dispose()
        {
        }
    }

    /// <summary>
    /// Serialized as a bare JSON array of rows.
    /// </summary>
    [JsonArray]
    internal class TablixRows : List<TablixRow>
    {

    }
    [JsonArray]
    internal class GroupInfoCollection : List<GroupInfo>
    {

    }

}
