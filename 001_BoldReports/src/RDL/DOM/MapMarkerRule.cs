/*
 * Reads and writes a marker rule: a list of markers plus the settings shared by all appearance
 * rules, which are delegated to the MapAppearanceRule base class.
 */
namespace BoldReports.RDL.DOM
{
    public class MapMarkerRule:MapAppearanceRule
    {
        public MapMarkerRule() { }

        public MapMarkerRule(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapMarkerRule"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapMarkers"))
                    {
                        this.MapMarkers = new MapMarkers(serializer);
                    }
                    else
                    {
                        // Every child other than MapMarkers goes to the inherited
                        // UpdateBaseProperty.
                        UpdateBaseProperty(serializer);
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Base rule children are written before MapMarkers. An empty marker list writes no
        /// MapMarkers element at all.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapMarkerRule");
            WriteBaseElement(serializer);
            if (this.MapMarkers != null && this.MapMarkers.Count > 0)
            {
                this.MapMarkers.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the MapMarkerRule MapMarkers 
        /// </summary>
        public MapMarkers MapMarkers { get; set; }
    }
}
