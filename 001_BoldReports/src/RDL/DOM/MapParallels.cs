/*
 * Reads and writes a MapParallels element, reusing MapGridLines for every child setting and
 * contributing only the element name. Reading passes each node to UpdateBaseProperty until the
 * closing MapParallels tag, and writing wraps WriteBaseElement in that tag.
 */
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
 public class MapParallels : MapGridLines
    {
        public MapParallels()
        {
        }

        public MapParallels(ReportSerializer serializer):base()
        {
            while(!serializer.IsEndElement("MapParallels"))
            {
                if(!serializer.CanIgnore())
                    UpdateBaseProperty(serializer);
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapParallels");
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
    }   
}
