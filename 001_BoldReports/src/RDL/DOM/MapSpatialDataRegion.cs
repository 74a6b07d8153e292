/*
 * A spatial data source that holds its shapes inline as one VectorData string, read from and
 * written to a MapSpatialDataRegion element.
 */
using Bold.Licensing;
using BoldReports.RDL.DOM;
using Enumerable = System.Linq.Enumerable;

namespace BoldReports.RDL.DOM
{
    public class MapSpatialDataRegion : MapSpatialData
    {
        #region Properties

        public string VectorData { get; set; }

        #endregion

        #region Constructor

        public MapSpatialDataRegion() : base() { }

        public MapSpatialDataRegion(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapSpatialDataRegion"))
            {
                if (!serializer.CanIgnore())
                {
                    // Only VectorData is recognised and other children are skipped. A missing
                    // element leaves VectorData null, and an empty value writes nothing, giving an
                    // empty MapSpatialDataRegion element.
                    if (serializer.IsValueElement("VectorData"))
                        this.VectorData = serializer.ReadValueElementValue();
                }

                serializer.Read();
            }
        }
        #endregion


        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapSpatialDataRegion");
            if (!string.IsNullOrEmpty(VectorData))
                serializer.WriteElementString("VectorData", this.VectorData);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
