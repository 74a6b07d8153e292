/*
 * Reads and writes a MapMarkerTemplate: the point template settings handled by the
 * MapPointTemplate base, plus an optional MapMarker child.
 */
using Bold.Licensing;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.DOM
{
    public class MapMarkerTemplate : MapPointTemplate
    {
        #region Properties

        public MapMarker MapMarker { get; set; }

        #endregion

        #region Constructor

        public MapMarkerTemplate()
            : base()
        {
        }

        public MapMarkerTemplate(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapMarkerTemplate"))
            {
                if (!serializer.CanIgnore())
                {
                    // A MapMarker child is parsed here; every other element, including unknown
                    // ones, is handed to the base point template reader.
                    if (serializer.IsElement("MapMarker"))
                        this.MapMarker = new MapMarker(serializer);
                    else 
                        this.UpdateMapPointTemplateProperty(serializer);

                }
                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapMarkerTemplate");
            this.WriteMapPointTemplateElement(serializer);
            // Base settings are written before the marker, so the marker is always last inside the
            // element, and a null marker writes nothing.
            if(this.MapMarker != null)
                this.MapMarker.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
