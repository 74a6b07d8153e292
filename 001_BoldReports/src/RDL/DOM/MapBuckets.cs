/*
 * Collects the MapBucket children of a MapBuckets element into a list, with each bucket reading
 * its own markup, and writes them back in list order inside one MapBuckets wrapper.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    public class MapBuckets : List<MapBucket>
    {

        public MapBuckets()
        {
        }

        public MapBuckets(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapBuckets"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapBucket"))
                        Add(new MapBucket(serializer));
                }
                // Each bucket's reader stops on its own closing tag, and this Read steps past it
                // to the next sibling.
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper is written even when the list is empty.
            serializer.WriteStartElement("MapBuckets");
            foreach(MapBucket bucket in this)
                bucket.WriteElement(serializer);            
            serializer.WriteEndElement();
        }
    }
}
