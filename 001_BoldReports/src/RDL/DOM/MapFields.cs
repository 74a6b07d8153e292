/*
 * Reads a map's fields, each a name paired with a value string, into a list and writes them back
 * in the same order. Each MapField reads Name and Value from child elements until its closing tag.
 * On write, Value comes first and is always emitted, while Name is emitted only when it is
 * non-empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    public class MapFields : List<MapField>
    {
        public MapFields()
        {
        }

        public MapFields(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapFields"))
            {
                if(!serializer.CanIgnore())
                {
                    // Children other than MapField are skipped by the trailing Read.
                    if(serializer.IsElement("MapField"))
                        Add(new MapField(serializer));
                }
                // Each MapField reader stops on its own closing tag, so this Read moves past it to
                // the next sibling.
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper is written even when the list is empty.
            serializer.WriteStartElement("MapFields");
            foreach(MapField field in this)
                field.WriteElement(serializer);
            serializer.WriteEndElement();
        }

    }
    public class MapField
    {
        public MapField()
        {
        }

        public MapField(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapField"))
            {
                if(!serializer.CanIgnore())
                {
                    if(serializer.IsValueElement("Name"))
                        Name = serializer.ReadValueElementValue();
                    else  if(serializer.IsValueElement("Value"))
                        Value = serializer.ReadValueElementValue();
                }
                serializer.Read();
            }

        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapField");
            serializer.WriteElementString("Value", Value);
            if(!string.IsNullOrEmpty(Name))
                serializer.WriteElementString("Name", Name);
            serializer.WriteEndElement();
        }

        public string Name { get; set; }
        public string Value { get; set; }

    }

}
