/*
 * Names a field to aggregate, how and in which scope; Dispose resets only FieldName, leaving Scope
 * and AggregationType.
 */
namespace BoldReports.Data
{
    public class AggregationField
    {
        public AggregationField()
        {
            FieldName = string.Empty;
            Scope = string.Empty;
        }
        public string FieldName { get; set; }
        public AggregationType AggregationType { get; set; }
        public string Scope { get; set; }
        public void Dispose()
        {
            FieldName = string.Empty;
        }
    }
}
