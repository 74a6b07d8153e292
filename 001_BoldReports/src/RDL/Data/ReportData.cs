using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BoldReports.RDL.Data
{
    /// <summary>
    /// One row of a dataset. A data extension fills Data with the columns it read; the report
    /// engine adds HashTable with the value of each field the dataset defines (calculated fields
    /// included), and ObjectData keeps the row object a caller supplied.
    /// </summary>
    [JsonObject]
    public class ReportData
    {
        /// <summary>
        /// Gets or sets the column values by column name.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, object> Data { get; set; }

        /// <summary>
        /// Gets or sets the field values by the names the dataset gives its fields.
        /// </summary>
        [JsonProperty]
        public Hashtable HashTable { get; set; }

        /// <summary>
        /// Gets or sets the row object the data was read from.
        /// </summary>
        [JsonIgnore]
        public object ObjectData { get; set; }

        /// <summary>
        /// Drops the row's values.
        /// </summary>
        public void Dispose()
        {
            if (this.Data != null)
            {
                this.Data.Clear();
                this.Data = null;
            }

            if (this.HashTable != null)
            {
                this.HashTable.Clear();
                this.HashTable = null;
            }

            this.ObjectData = null;
        }
    }
}
