/*
 * Reads the ChartArea children of a ChartAreas element into this list and writes the list back, in
 * order, inside a ChartAreas element. Each entry does its own reading and writing through
 * ChartArea.
 */
using System.Collections.Generic;
namespace BoldReports.RDL.DOM
{
    public class ChartAreas : List<ChartArea>
    {
        public ChartAreas()
        {
        }
        public ChartAreas(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartAreas"))
            {
                // Advancing before the check skips the ChartAreas start tag; children with other
                // names are ignored.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("ChartArea"))
                {
                    Add(new ChartArea(serializer));
                }
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartAreas");
            foreach (ChartArea chartRegion in this)
            {
                chartRegion.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }
}
