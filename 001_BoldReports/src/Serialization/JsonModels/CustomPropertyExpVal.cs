/*
 * Plain name/value pair that carries one custom property of a report item.
 */
using BoldReports.RDL.DOM;

namespace BoldReports.Serialization.JsonModels
{
    public class CustomPropertyExpVal
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
