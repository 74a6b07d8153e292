/*
 * Reads and writes a MapMeridians element using the grid line settings from MapGridLines, adding
 * only the element name. Each node is handed to UpdateBaseProperty, and the loop stops on the
 * closing MapMeridians tag.
 */
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
 public class MapMeridians : MapGridLines
    {
        public MapMeridians()
        {
        }

        public MapMeridians(ReportSerializer serializer):base()
        {
            while(!serializer.IsEndElement("MapMeridians"))
            {
                if(!serializer.CanIgnore())
                    UpdateBaseProperty(serializer);
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapMeridians");
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }       
    }
}
