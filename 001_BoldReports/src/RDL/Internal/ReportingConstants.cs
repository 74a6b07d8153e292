/*
 * Holds fixed names for the name, schema and table columns as compile-time constants.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.Internal
{
    [JsonObject]
    internal class ReportingConstants
    {
        public const string NameColumn = "Name";
        public const string SchemaColumn = "Schema";
        public const string TableNameColumn = "Table";
    }
}
