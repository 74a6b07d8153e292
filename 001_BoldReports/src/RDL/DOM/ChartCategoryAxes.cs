/*
 * Reads the ChartAxis children of a ChartCategoryAxes element into this list and writes them back
 * in the same order. Each axis reads and writes itself through ChartAxis.
 */
using System.Collections.Generic;
namespace BoldReports.RDL.DOM
{
    public class ChartCategoryAxes : List<ChartAxis>
    {
        public ChartCategoryAxes()
        {
        }
        public ChartCategoryAxes(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartCategoryAxes"))
            {
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("ChartAxis"))
                {
                    Add(new ChartAxis(serializer));
                }
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper is always written, so an empty list produces an empty ChartCategoryAxes
            // element rather than none.
            serializer.WriteStartElement("ChartCategoryAxes");
            foreach (ChartAxis chartRegion in this)
            {
                chartRegion.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }
}
