/*
 * A spatial data source that names a report dataset, names the field holding the spatial values,
 * and optionally maps field names. Reading picks out those three children. Writing emits them in a
 * fixed order, leaving out empty strings and a null mapping.
 */
using Bold.Licensing;
using BoldReports.RDL.DOM;
using Enumerable = System.Linq.Enumerable;

namespace BoldReports.RDL.DOM
{
    public class MapSpatialDataSet : MapSpatialData
    {
        #region Properties

        public string DataSetName { get; set; }

        public string SpatialField { get; set; }

        public MapFieldNames MapFieldNames { get; set; }        

        #endregion

        #region Constructor

        public MapSpatialDataSet() : base() { }

        public MapSpatialDataSet(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapSpatialDataSet"))
            {
                if (!serializer.CanIgnore())
                {
                    // DataSetName and SpatialField are stored as text, with no check that the
                    // dataset or field exists. Any other child is skipped.
                    if (serializer.IsValueElement("DataSetName"))
                        this.DataSetName = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("SpatialField"))
                        this.SpatialField = serializer.ReadValueElementValue();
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
            serializer.WriteStartElement("MapSpatialDataSet");
            // The order is always DataSetName, SpatialField, then MapFieldNames. So a source with
            // only SpatialField set writes just that child inside the element.
            if (!string.IsNullOrEmpty(DataSetName))
                serializer.WriteElementString("DataSetName", this.DataSetName);
            if (!string.IsNullOrEmpty(SpatialField))
                serializer.WriteElementString("SpatialField", this.SpatialField);
            if (this.MapFieldNames != null)
                this.MapFieldNames.WriteElement(serializer);                     
            serializer.WriteEndElement();
        }

        #endregion
    }
}
