/*
 * Serializable transfer types for viewer requests. UpdateParameter carries a parameter name with
 * label lists, value lists and date-time info; DataSource carries a data source name with a user
 * name and password. Each offers an internal Clone returning a new instance typed as object.
 */
using System.Collections.Generic;
using System.Linq;
using BoldReports.RDL.Data;
using Newtonsoft.Json;

namespace BoldReports.Web.ReportViewer.Internal
{

    [JsonObject]
    public class UpdateParameter
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public List<string> Labels { get; set; }

        [JsonProperty]
        public List<string> Values { get; set; }

        [JsonProperty]
        public DateTimeInfo DateTimeInfo
        {
            get;
            set;
        }

        internal object Clone()
        {
            UpdateParameter updatePrarms = new UpdateParameter();
            updatePrarms.Name = Name;
            // Lists are copied into new lists, so adding to the clone's lists leaves the originals
            // unchanged; a null list stays null.
            updatePrarms.Values = (Values != null) ? Values.ToList() : null;
            updatePrarms.Labels = (Labels != null) ? Labels.ToList() : null;
            updatePrarms.DateTimeInfo = DateTimeInfo;
            return updatePrarms;
        }
    }

    [JsonObject]
    public class DataSource
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string UserName { get; set; }

        [JsonProperty]
        public string Password { get; set; }

        /// <summary>
        /// All members are strings, so the member-wise copy shares nothing that can change.
        /// </summary>
        internal object Clone()
        {
            DataSource dataSource = new DataSource();
            dataSource.Name = Name;
            dataSource.UserName = UserName;
            dataSource.Password = Password;
            return dataSource;
        }
    }
}
