/*
 * Pairs an integer index with a double size, as used for row and column size lists.
 */
using System;
using Newtonsoft.Json;
namespace BoldReports.RDL.Internal
{
    [JsonObject]
    class SizeWH
    {
        [JsonProperty]
        internal int Index
        {
            get;
            set;
        }
        [JsonProperty]
        internal double Size
        {
            get;
            set;
        }       
    }
}
