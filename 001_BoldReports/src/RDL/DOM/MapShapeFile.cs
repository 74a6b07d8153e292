/*
 * A shapefile spatial data source: a Source string and an optional MapFieldNames mapping, read
 * from and written to a MapShapefile element.
 */
using Bold.Licensing;
using System.Xml.Serialization;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.DOM
{
    public class MapShapefile : MapSpatialData
    {
        #region Properties

        public string Source { get; set; }

        public MapFieldNames MapFieldNames { get; set; }

        #endregion

        #region Constructor

        public MapShapefile() : base() { }

        public MapShapefile(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapShapefile"))
            {
                if (!serializer.CanIgnore())
                {
                    // Only Source and MapFieldNames are recognised. Other children are skipped
                    // without error, so they are lost when the element is written back.
                    if (serializer.IsValueElement("Source"))
                        this.Source = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("MapFieldNames"))
                        this.MapFieldNames = new MapFieldNames(serializer);
                }
                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapShapefile");
            // An empty Source is left out, so a shapefile with no source and no field names writes
            // an empty MapShapefile element.
            if (!string.IsNullOrEmpty(this.Source))
                serializer.WriteElementString("Source", this.Source);
            if (this.MapFieldNames != null)
                this.MapFieldNames.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
