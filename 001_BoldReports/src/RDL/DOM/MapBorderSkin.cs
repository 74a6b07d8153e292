/*
 * Turns a MapBorderSkin element into a skin type string plus an optional Style, and writes the
 * same shape back. Reading stops on the closing MapBorderSkin tag and leaves the caller's loop to
 * step past it, while any nested Style markup is consumed by the Style reader.
 */
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    public class MapBorderSkin 
    {
        public MapBorderSkin()
        {
        }

        public MapBorderSkin(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapBorderSkin"))
            {
                if(!serializer.CanIgnore())
                {
                    if(serializer.IsValueElement("MapBorderSkinType"))
                        MapBorderSkinType = serializer.ReadValueElementValue();
                    else  if(serializer.IsElement("Style"))
                        Style = new Style(serializer);
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapBorderSkin");
            // Null and empty skin types are both omitted, so either one reads back as null.
            if(!string.IsNullOrEmpty(MapBorderSkinType))
                serializer.WriteElementString("MapBorderSkinType", MapBorderSkinType);
            if (Style != null)
                Style.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        public string MapBorderSkinType { get; set; }
        public Style Style { get; set; }
    }
}
