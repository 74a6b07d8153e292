/*
 * Map engine with no members of its own; it uses the base's row grouping.
 */
namespace BoldReports.RDL.Internal
{
    using Newtonsoft.Json;

    [JsonObject]
    internal class MapEngine : GroupingEngineBase
    {
    }
}
