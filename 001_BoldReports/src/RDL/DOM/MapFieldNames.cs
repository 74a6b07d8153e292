/*
 * Reads the MapFieldName values inside a MapFieldNames element into a list of strings and writes
 * them back as one MapFieldName element per entry.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    public class MapFieldNames
    {
        public MapFieldNames()
        {
        }

        public MapFieldNames(ReportSerializer serializer)
        {
            // Only this reading constructor creates the list, so an instance made with the
            // parameterless constructor has MapFieldName null until it is set.
            MapFieldName = new List<string>();
            while(!serializer.IsEndElement("MapFieldNames"))
            {
                if(!serializer.CanIgnore())
                {
                    if(serializer.IsValueElement("MapFieldName"))
                        MapFieldName.Add(serializer.ReadValueElementValue());
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            // Unlike the list-based map parts, nothing at all is written for a null or empty list,
            // not even the wrapper.
            if(MapFieldName != null && MapFieldName.Count >0)
            {
                serializer.WriteStartElement("MapFieldNames");
                foreach(string field in MapFieldName)
                    serializer.WriteElementString("MapFieldName", field);                    
                serializer.WriteEndElement();
            }
        }

        [XmlElement("MapFieldName")]
        public List<string> MapFieldName { get; set; }

    }


}
