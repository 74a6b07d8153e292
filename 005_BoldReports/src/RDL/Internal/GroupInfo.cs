/*
 * Carries the JSON-serializable state of one tablix group: its row or column, nested row and
 * column groups, header cell info, page-break, keep-together and visibility settings, and flags
 * marking evaluation progress. Nested groups live in Groups, which BasicGroups exposes as a new
 * list typed by the BaseGroupInfo base class.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BoldReports.RDL.DOM;
using BoldReports.RDL.ItemModel;
namespace BoldReports.RDL.Internal
{
    [JsonObject]
    class GroupInfo : BaseGroupInfo
    {
        [JsonProperty]
        public bool IsToggle
        {
            get;
            set;
        }
        [JsonProperty]
        public string RecursiveParent
        { get; set; }
        [JsonProperty]
        public GroupRow Row
        { get; set; }
        [JsonProperty]
        public GroupColumn Column
        { get; set; }
        [JsonProperty]
        public GroupInfoCollection Groups
        {
            get; set;
        }
        /// <summary>
        /// The constructor creates Groups but not ColumnGroups, so ColumnGroups stays null until
        /// assigned.
        /// </summary>
        [JsonProperty]
        public GroupInfoCollection ColumnGroups
        {
            get;
            set;
        }
        //The tablix cell info of group header
        [JsonProperty]
        public TablixCellInfo HeaderInfo
        { get; set; }

        [JsonProperty]
        public int HeaderLevel
        { get; set; }

        [JsonProperty]
        public int RowNumber
        { get; set; }

        [JsonProperty]
        public PageBreakExp GroupBreakExp
        {
            get;
            set;
        }

        [JsonProperty]
        public BreakLocation GroupBreak
        {
            get;
            set;
        }
        [JsonProperty]
        public KeepWithGroup KeepWithGroup
        {
            get;
            set;
        }
        [JsonProperty]
        //flag to differentiate fixed data group to data group
        public bool FixedData
        {
            get;
            set;
        }
        [JsonProperty]
        public bool IsExcelToggleHeaderGroup
        {
            get;
            set;
        }
        /// <summary>
        /// Unlike its neighbours this flag has no JsonProperty, but as a public property under a
        /// default JsonObject it is still serialized.
        /// </summary>
        public bool IsGroupEvaluated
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
        [JsonProperty]
        public bool IsAdjacentGroup
        {
            get;
            set;
        }
        [JsonProperty]
        public bool RepeatOnNewPage
        {
            get;
            set;
        }
        /// <summary>
        /// GroupEvalStarted and GroupEvalCompleted are plain flags with no check linking them;
        /// nothing here stops both being true or both false.
        /// </summary>
        [JsonProperty]
        public bool GroupEvalStarted
        {
            get;
            set;
        }
        [JsonProperty]
        public bool GroupEvalCompleted
        {
            get;
            set;
        }
        [JsonProperty]
        public string Hidden
        {
            get;
            set;
        }
        [JsonProperty]
        public string ToggleItem
        {
            get;
            set;
        }
        [JsonProperty]
        public string PageNameExp
        {
            get;
            set;
        }
        [JsonProperty]
        public string PageName
        {
            get;
            set;
        }
        /// <summary>
        /// Each read builds a new list from Groups, so changes to the returned list never reach
        /// Groups; Groups must not be null here or the loop throws.
        /// </summary>
        [JsonProperty]
        public override List<BaseGroupInfo> BasicGroups
        {
            get
            {
                var groups = new List<BaseGroupInfo>();
                foreach (BaseGroupInfo group in Groups)
                {
                    groups.Add(group);
                }
                return groups;
            }
        }
        public GroupInfo()
        {
            Groups = new GroupInfoCollection();
            // HeaderLevel would already be 0 by default; the assignment makes the starting level
            // explicit.
            HeaderLevel = 0;
        }
    }
}
