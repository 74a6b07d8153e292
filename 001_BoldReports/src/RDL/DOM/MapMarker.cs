/*
 * Reads and writes one map marker, made of its style text and an optional marker image. Each part
 * is rebuilt from the report XML and written back only when present.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// An instance of the MapMarker.
    /// </summary>
    public class MapMarker
    {
        /// <summary>
        /// Initializes a new instance of the MapMarker class.
        /// </summary>
        public MapMarker() { }

        /// <summary>
        /// Initializes a new instance of the MapMarker class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapMarker(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapMarker"))
            {
                if (!serializer.CanIgnore())
                {
                    // MapMarkerStyle is kept as raw text, and any value is accepted.
                    if (serializer.IsValueElement("MapMarkerStyle"))
                    {
                        this.MapMarkerStyle = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsElement("MapMarkerImage"))
                    {
                        // The image reads its own subtree to its end tag before the Read below
                        // moves on. A second image element replaces the first.
                        this.MapMarkerImage = new MapMarkerImage(serializer);
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Serializes datas to MapMarker instance.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapMarker");
            // The style is written before the image, and an empty style string emits nothing.
            if (!string.IsNullOrEmpty(this.MapMarkerStyle))
            {
                serializer.WriteElementString("MapMarkerStyle", this.MapMarkerStyle);
            }
            if(this.MapMarkerImage!=null)
            {
                this.MapMarkerImage.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the MapMarkerStyle.
        /// </summary>
        public string MapMarkerStyle { get; set; }

        /// <summary>
        /// Gets or sets the MapMarkerImage.
        /// </summary>
        public MapMarkerImage MapMarkerImage { get; set; }
    }
}
