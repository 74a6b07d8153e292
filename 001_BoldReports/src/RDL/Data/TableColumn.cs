/*
 * Plain JSON-serializable record pairing a column name with an integer table level.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.Data
{
    [JsonObject]
    internal class TableColumn
    {
        [JsonProperty]
        public string ColumnName { get; set; }

        [JsonProperty]
        public int TableLevel { get; set; }
    }
}
