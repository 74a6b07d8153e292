using System.Linq;
using Newtonsoft.Json;
namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Start index and end index from dataset
    /// </summary>
    [JsonObject]
    public class HeaderRange
    {
        [JsonProperty]
        internal int StartIndex
        {
            get;
            set;
        }
        [JsonProperty]
        internal int EndIndex
        {
            get;
            set;
        }
    }
}
