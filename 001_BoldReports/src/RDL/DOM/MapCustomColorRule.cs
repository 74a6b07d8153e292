/*
 * Extends the shared color rule with an explicit list of custom colors, read from a nested
 * MapCustomColors element, and sends every other child to the inherited rule reader. On write the
 * inherited settings come first, and the color list follows only when it has entries.
 */
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    public class MapCustomColorRule : MapColorRule
    {
        public MapCustomColorRule()
        {
        }

        public MapCustomColorRule(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapCustomColorRule"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapCustomColors"))
                        MapCustomColors = new MapCustomColors(serializer);
                    else UpdateMapColorRuleProperty(serializer);
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapCustomColorRule");
            WriteMapColorRuleElement(serializer);
            if (MapCustomColors != null && MapCustomColors.Count > 0)
                MapCustomColors.WriteElement(serializer);
            serializer.WriteEndElement();
        }
        public MapCustomColors   MapCustomColors { get; set; }
        #region Helper

        
        /// <summary>
        /// XmlSerializer calls this to decide whether to emit MapCustomColors, and it uses the same
        /// null-or-empty check as WriteElement.
        /// </summary>
        public bool ShouldSerializeMapCustomColors()
        {
            return (MapCustomColors != null && MapCustomColors.Count > 0);
        }
        /// <summary>
        /// Clearing the list to null makes both write paths skip it.
        /// </summary>
        public void ResetMapCustomColors()
        {
            MapCustomColors = null;
        }
        #endregion
    }
}
