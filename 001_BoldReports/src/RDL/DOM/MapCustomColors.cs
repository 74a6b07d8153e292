/*
 * Reads the MapCustomColor children of a MapCustomColors element into a list of color strings and
 * writes them back in order. Each MapCustomColor carries its color as element text rather than as
 * child elements, so it reads differently from the other map parts.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    public class MapCustomColors : List<MapCustomColor> 
    {
        
        public MapCustomColors()
        {
        }

        public MapCustomColors(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapCustomColors"))
            {
                if (!serializer.CanIgnore())
                {
                    if(serializer.IsElement("MapCustomColor"))
                        Add(new MapCustomColor(serializer));
                }
                    
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapCustomColors");
            foreach(MapCustomColor color in this)
                color.WriteElement(serializer);            
            serializer.WriteEndElement();
        }
    }
    public class MapCustomColor
    {
        public MapCustomColor()
        {
        }

        public MapCustomColor(ReportSerializer serializer)
        {
            // Reads the text in one call instead of looping to an end tag; the enclosing list's
            // loop then does the Read that moves on.
            Value = serializer.ReadValueElementValue();
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapCustomColor");
            serializer.WriteValue(Value);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Marking the value as XmlText makes XmlSerializer store it as element content, which
        /// matches what WriteElement produces.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }
}
