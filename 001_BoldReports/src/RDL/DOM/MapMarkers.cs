/*
 * Holds a list of markers. It is read by collecting every MapMarker child in order, and written
 * back as one MapMarkers element that wraps each marker in list order.
 */
namespace BoldReports.RDL.DOM
{
    using System.Collections.Generic;
    public class MapMarkers : List<MapMarker>
    {
        public MapMarkers() { }

        public MapMarkers(ReportSerializer serializer)
        {
            // Children other than MapMarker are skipped, and an element with none yields an empty
            // list.
            while (!serializer.IsEndElement("MapMarkers"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapMarker"))
                    {
                        Add(new MapMarker(serializer));
                    }
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapMarkers");
            foreach (var item in this)
            {
                item.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }
}
