/*
 * A list of CustomPropertyExpVal entries that Newtonsoft.Json writes and reads as a JSON array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BoldReports.RDL.ItemModel
{
    [JsonArray]
    internal class CustomPropertiesExpVal : List<CustomPropertyExpVal>
    {
    }
}
