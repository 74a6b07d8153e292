/*
 * Keeps a chart's derived series in document order. It reads each ChartDerivedSeries child until
 * the collection's closing tag and writes them back in list order.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    public class ChartDerivedSeriesCollection : List<ChartDerivedSeries>
    {        
        public ChartDerivedSeriesCollection() : base()
        {
        }
        public ChartDerivedSeriesCollection(ReportSerializer serializer)
        {
            // Read is called first, so the node the loop starts on is not itself tested. Children
            // that are not ChartDerivedSeries are skipped.
            while (!serializer.IsEndElement("ChartDerivedSeriesCollection"))
            {
                serializer.Read();

                if (!serializer.CanIgnore() && serializer.IsElement("ChartDerivedSeries"))
                {
                    this.Add(new ChartDerivedSeries(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartDerivedSeriesCollection");
            foreach (ChartDerivedSeries series in this)
            {
                series.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }
}
