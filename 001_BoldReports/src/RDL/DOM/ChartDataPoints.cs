/*
 * Collects data points by reading each ChartDataPoint child until the ChartDataPoints closing tag,
 * and writes them back in list order.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    public class ChartDataPoints: List<ChartDataPoint>
    {        
        public ChartDataPoints() : base()
        {
        }
        public ChartDataPoints(ReportSerializer serializer)
        {
            // Read runs before the test, which steps off the starting node. Children other than
            // ChartDataPoint are skipped.
            while (!serializer.IsEndElement("ChartDataPoints"))
            {
                serializer.Read();

                if (!serializer.CanIgnore() && serializer.IsElement("ChartDataPoint"))
                {
                    this.Add(new ChartDataPoint(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartDataPoints");
            foreach (ChartDataPoint datapoint in this)
            {
                datapoint.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }
}
