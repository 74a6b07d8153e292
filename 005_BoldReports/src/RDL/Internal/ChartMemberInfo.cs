/*
 * Describes a chart's grouping as a JSON-serializable tree. Each ChartGroupInfo node carries its
 * chart member, a child collection, a separate category collection and a group type, and it
 * exposes its children as base group records through BasicGroups.
 */
using System;
using System.Collections.Generic;
using BoldReports.RDL.DOM;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Processor;
using BoldReports.RDL.Processor.Helper;
using BoldReports.Web.ReportViewer;
using Newtonsoft.Json;
namespace BoldReports.RDL.Internal
{

    [JsonArray]
    internal class ChartGroupInfoCollection : List<ChartGroupInfo>
    {

    }

    [JsonObject]
    internal class ChartGroupInfo : BaseGroupInfo, IReportClone
    {

        [JsonProperty]
        public ChartMemberExp ChartMember { get; set; }
        [JsonProperty]
        public ChartGroupInfoCollection Groups { get; set; }

        [JsonProperty]
        public ChartGroupInfoCollection CatagoryGroups { get; set; }
        [JsonProperty]
        public ChartGroupType GroupType { get; set; }

        /// <summary>
        /// Builds a new list on every read by upcasting each child in Groups. Adding to the
        /// returned list leaves Groups unchanged, and a null Groups makes the loop throw.
        /// </summary>
        [JsonProperty]
        public override List<BaseGroupInfo> BasicGroups
        {
            get
            {
                List<BaseGroupInfo> basicGroups = new();
                foreach (BaseGroupInfo info in Groups)
                {
                    basicGroups.Add(info);
                }
                return basicGroups;
            }
        }

        public ChartGroupInfo()
        {
            Groups = new ChartGroupInfoCollection();
        }

        /// <summary>
        /// Copies references only, so the clone and the original share the same Groups and
        /// CatagoryGroups collections.
        /// </summary>
        public object Clone()
        {
            var clone = new ChartGroupInfo();
            clone.ChartMember = this.ChartMember;
            clone.Type = this.Type;
            clone.GroupExpressions = this.GroupExpressions;
            clone.SortExpressions = this.SortExpressions;
            clone.Groups = this.Groups;
            clone.CatagoryGroups = this.CatagoryGroups;
            clone.GroupType = this.GroupType;
            return clone;
        }
    }

}
