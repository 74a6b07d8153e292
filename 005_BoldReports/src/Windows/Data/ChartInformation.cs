/*
 * Groups a chart's category, value, property and aggregation field lists, which start null;
 * Dispose nulls all four without disposing any AggregationField.
 */
using System.Collections.Generic;

namespace BoldReports.Data
{
    public class ChartInformation
    {
        public List<string> CategoryFields { get; set; }
        public List<string> ValueFields { get; set; }
        public List<AggregationField> ChartPropertyFields { get; set; }
        public List<AggregationField> AggregationFields { get; set; }

        public void Dispose()
        {
            CategoryFields = null;
            ValueFields = null;
            ChartPropertyFields = null;
            AggregationFields = null;
        }
    }
}
