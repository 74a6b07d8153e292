/*
 * Map group description that holds nested map groups. Each read of BasicGroups builds a new list
 * of the nested groups, or an empty one when Groups is null, so changing the returned list leaves
 * Groups unchanged.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.Internal
{
    using Newtonsoft.Json;

    [JsonArray]
    internal class MapGroupInfoCollection : List<MapGroupInfo>
    {

    }

    [JsonObject]
    internal class MapGroupInfo : BaseGroupInfo
    {
        [JsonProperty]
        public MapGroupInfoCollection Groups { get; set; }

        [JsonProperty]
        public override List<BaseGroupInfo> BasicGroups
        {
            get
            {
                List<BaseGroupInfo> groupsList = new List<BaseGroupInfo>();
                if (Groups != null)
                {
                    foreach (BaseGroupInfo info in Groups)
                    {
                        groupsList.Add(info);
                    }
                }
                return groupsList;
            }
        }
    }
}
