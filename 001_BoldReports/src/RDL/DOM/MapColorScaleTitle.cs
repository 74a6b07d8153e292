/*
 * Reads a color scale title element into a caption string and an optional Style, and writes each
 * one back only when it is present. The reading loop ends on the closing MapColorScaleTitle tag,
 * which the caller's loop then steps past.
 */
namespace BoldReports.RDL.DOM
{
    public class MapColorScaleTitle 
    {
        public MapColorScaleTitle()
        {
        }

        public MapColorScaleTitle(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapColorScaleTitle"))
            {
                if(!serializer.CanIgnore())
                {
                    if(serializer.IsValueElement("Caption"))
                        Caption = serializer.ReadValueElementValue();
                    else  if(serializer.IsElement("Style"))
                        Style = new Style(serializer);
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapColorScaleTitle");
            // An empty caption is omitted, so a title with neither a caption nor a style writes as
            // an empty element.
            if(!string.IsNullOrEmpty(Caption))
                serializer.WriteElementString("Caption", Caption);
            if (Style != null)
                Style.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        public string Caption { get; set; }
        public Style Style { get; set; }
    }
}
