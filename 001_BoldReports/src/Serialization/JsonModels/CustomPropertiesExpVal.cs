/*
 * Gives a named list type for CustomPropertyExpVal items, adding no members.
 */
using System.Collections.Generic;

namespace BoldReports.Serialization.JsonModels
{
    public class CustomPropertiesExpVal : List<CustomPropertyExpVal>
    {
    }
}
