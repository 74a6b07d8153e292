/*
 * Reads and writes a color rule that adds a Palette string to the shared color rule settings. Any
 * child other than Palette goes to the inherited rule reader, and on write the inherited settings
 * come first, followed by Palette.
 */
namespace BoldReports.RDL.DOM
{
    public class MapColorPaletteRule : MapColorRule
    {
        public MapColorPaletteRule()
        {
        }

        public MapColorPaletteRule(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapColorPaletteRule"))
            {
                if (!serializer.CanIgnore())
                {
                    // Palette is tested first, so an element of that name never reaches the
                    // inherited reader.
                    if (serializer.IsValueElement("Palette"))
                        Palette = serializer.ReadValueElementValue();
                    else UpdateMapColorRuleProperty(serializer);
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapColorPaletteRule");
            WriteMapColorRuleElement(serializer);
            if (!string.IsNullOrEmpty(Palette))
                serializer.WriteElementString("Palette", Palette);
            serializer.WriteEndElement();
        }

        public string Palette { get; set; }
    }
}
