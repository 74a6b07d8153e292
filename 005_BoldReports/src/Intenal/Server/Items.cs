using System.Collections.Generic;
using Newtonsoft.Json;

namespace BoldReports.Intenal.Server
{
    [JsonObject]
    internal class Items
    {
        #region Properties
        /// <summary>
        /// Gets or sets the value of the MetaData.
        /// </summary>
        [JsonProperty("odata.metadata")]
        public string Metadata
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the Value.
        /// </summary>
        [JsonProperty]
        public List<ItemInfo> Value
        {
            get;
            set;
        }
        #endregion
    }
}
