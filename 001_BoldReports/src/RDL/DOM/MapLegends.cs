/*
 * Reads the MapLegend children of a MapLegends element into a list, with each legend reading its
 * own markup, and writes them back in order inside a MapLegends wrapper that appears even when the
 * list is empty. Children with any other name are skipped by the loop's trailing Read.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    public class MapLegends : List<MapLegend>
    {
         public MapLegends()
        {
        }

        public MapLegends(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapLegends"))
            {
                if(!serializer.CanIgnore())
                {
                    if(serializer.IsElement("MapLegend"))
                        Add(new MapLegend(serializer));
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapLegends");
            foreach(MapLegend legend in this)
                legend.WriteElement(serializer);
            serializer.WriteEndElement();
        }
    }
}
