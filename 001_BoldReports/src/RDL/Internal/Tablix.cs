using Newtonsoft.Json;

namespace BoldReports.RDL.Internal
{
    [JsonObject]
    internal class TablixSpanCell
    {
        /// <summary>
        ///define the row value
        /// </summary>
        [JsonProperty]
        public int Row { get; set; }
        /// <summary>
        /// define the col value
        /// </summary>
        [JsonProperty]
        public int Col { get; set; }
        /// <summary>
        /// define the span index
        /// </summary>
        [JsonProperty]
        public int SpanIndex { get; set; }
    }

    [JsonObject]
    internal class SizeWH
    {
        /// <summary>
        /// Width or Height Index
        /// </summary>
        [JsonProperty]
        internal int Index { get; set; }

        /// <summary>
        /// Size for WIdth or Height.
        /// </summary>
        [JsonProperty]
        internal double Size { get; set; }
    }

    [JsonObject]
    public class HeaderRange
    {
        /// <summary>
        /// HTML renderer header's start index
        /// </summary>
        [JsonProperty]
        internal int StartIndex { get; set; }
        /// <summary>
        /// HTML renderer header's end index
        /// </summary>        
        [JsonProperty]
        internal int EndIndex { get; set; }
    }
}
