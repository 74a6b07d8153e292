/*
 * Reads and writes a distance scale: its fill and border colors plus the docking, visibility,
 * action and base settings it inherits. The scale colors are checked first and every other child
 * goes to the inherited dockable reader; writing emits the inherited elements before the two
 * colors.
 */
namespace BoldReports.RDL.DOM
{
    public class MapDistanceScale : MapDockableSubItem
    {
        public MapDistanceScale()
        {
        }

        public MapDistanceScale(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapDistanceScale"))
            {
                if(!serializer.CanIgnore())
                {
                    // Both colors are kept as the raw strings from the markup and are not parsed
                    // as colors.
                    if(serializer.IsValueElement("ScaleColor"))
                        ScaleColor = serializer.ReadValueElementValue();
                    else  if(serializer.IsValueElement("ScaleBorderColor"))
                        ScaleBorderColor = serializer.ReadValueElementValue();
                    else UpdateMapDockableSubItemProperty(serializer);
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapDistanceScale");
            WriteMapDockableSubItemElement(serializer);
            // Each color is written only when it is non-empty, so a scale with neither color still
            // writes the inherited elements.
            if(!string.IsNullOrEmpty(ScaleColor))
                serializer.WriteElementString("ScaleColor", ScaleColor);
            if(!string.IsNullOrEmpty(ScaleBorderColor))
                serializer.WriteElementString("ScaleBorderColor", ScaleBorderColor);
            serializer.WriteEndElement();
        }

       

        public string ScaleColor { get; set; }
        public string ScaleBorderColor { get; set; }
    }
}
