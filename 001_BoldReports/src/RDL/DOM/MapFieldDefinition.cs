/*
 * Reads a map's field definitions, each a name paired with a data type, into a list and writes
 * them back in order. Each definition reads Name as text and converts its DataType text through
 * ReportEnumConverter into a DataTypes value, so the type is held as an enum while the name stays
 * a string. On write the type comes before the name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    public class MapFieldDefinitions : List<MapFieldDefinition>
    {
        public MapFieldDefinitions()
        {
        }

        public MapFieldDefinitions(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapFieldDefinitions"))
            {
                if (!serializer.CanIgnore())
                {
                    // Children other than MapFieldDefinition are passed over by the trailing Read.
                    if (serializer.IsElement("MapFieldDefinition"))
                        Add(new MapFieldDefinition(serializer));
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper is written even for an empty list.
            serializer.WriteStartElement("MapFieldDefinitions");
            foreach (MapFieldDefinition fieldDef in this)
                fieldDef.WriteElement(serializer );
            serializer.WriteEndElement();
        }


    }

    
    public class MapFieldDefinition
    {
        public MapFieldDefinition()
        {
        }

        public MapFieldDefinition(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapFieldDefinition"))
            {
                if(!serializer.CanIgnore())
                {
                    if(serializer.IsValueElement("Name"))
                        Name = serializer.ReadValueElementValue();
                    else  if(serializer.IsValueElement("DataType"))
                        DataType = ReportEnumConverter.GetDataTypes(serializer.ReadValueElementValue());
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapFieldDefinition");
            // DataType is always written because an enum always holds a value, so a definition
            // whose markup lacked DataType writes back the enum's default.
            serializer.WriteElementString("DataType", BoldReports.Base.Utils.ReportUtil.GetString(DataType));
            if(!string.IsNullOrEmpty(Name))
                serializer.WriteElementString("Name", Name);
            serializer.WriteEndElement();
        }

        public string Name { get; set; }
        public DataTypes DataType { get; set; }
    }
}
