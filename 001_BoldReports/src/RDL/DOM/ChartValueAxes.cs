/*
 * Works like the category axis list, but for value axes: ChartAxis children of a ChartValueAxes
 * element are read into this list and written back, in order, inside that element.
 */
using System.Collections.Generic;
namespace BoldReports.RDL.DOM
{
    public class ChartValueAxes : List<ChartAxis>
    {
        public ChartValueAxes()
        {
        }
        public ChartValueAxes(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartValueAxes"))
            {
                // Reading before the name check steps past the ChartValueAxes start tag;
                // non-ChartAxis children and ignorable nodes are skipped.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("ChartAxis"))
                {
                    Add(new ChartAxis(serializer));
                }
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartValueAxes");
            foreach (ChartAxis chartRegion in this)
            {
                chartRegion.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }
}
