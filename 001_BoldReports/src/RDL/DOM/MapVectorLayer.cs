/*
 * The properties shared by the polygon, line and point layers of a map: the data region the layer
 * is bound to, the field pairs that bind it, its field definitions, its spatial data and data
 * rendering settings. The layers hand each node they do not handle to
 * UpdateMapVectorLayerProperty, which passes the rest to MapLayer; WriteMapVectorLayerElement
 * writes the layer and vector layer children into the element they have opened.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A base class for the vector layers of a map.
    /// </summary>
    public abstract class MapVectorLayer : MapLayer
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the map data region the layer is bound to.
        /// </summary>
        public string MapDataRegionName { get; set; }

        /// <summary>
        /// Gets or sets the field pairs that bind spatial data to analytical data.
        /// </summary>
        public MapBindingFieldPairs MapBindingFieldPairs { get; set; }

        /// <summary>
        /// Gets or sets the fields of the spatial data.
        /// </summary>
        public MapFieldDefinitions MapFieldDefinitions { get; set; }

        /// <summary>
        /// Gets or sets where the spatial data comes from.
        /// </summary>
        public MapSpatialData MapSpatialData { get; set; }

        /// <summary>
        /// Gets or sets the name of the layer in data renderings.
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets whether the layer appears in data renderings.
        /// </summary>
        public DataElementOutputs DataElementOutput { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the node the serializer is on when it is one of the MapVectorLayer properties.
        /// </summary>
        internal void UpdateMapVectorLayerProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("MapDataRegionName"))
                this.MapDataRegionName = serializer.ReadValueElementValue();
            else if (serializer.IsElement("MapBindingFieldPairs"))
                this.MapBindingFieldPairs = new MapBindingFieldPairs(serializer);
            else if (serializer.IsElement("MapFieldDefinitions"))
                this.MapFieldDefinitions = new MapFieldDefinitions(serializer);
            else if (serializer.IsElement("MapShapefile"))
                this.MapSpatialData = new MapShapefile(serializer);
            else if (serializer.IsElement("MapSpatialDataRegion"))
                this.MapSpatialData = new MapSpatialDataRegion(serializer);
            else if (serializer.IsElement("MapSpatialDataSet"))
                this.MapSpatialData = new MapSpatialDataSet(serializer);
            else if (serializer.IsValueElement("DataElementName"))
                this.DataElementName = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("DataElementOutput"))
                this.DataElementOutput = ReportEnumConverter.GetDataElementOutput(serializer.ReadValueElementValue());
            else
                UpdateBaseProperty(serializer);
        }

        /// <summary>
        /// Writes the MapVectorLayer properties into the element the caller has opened.
        /// </summary>
        internal void WriteMapVectorLayerElement(ReportSerializer serializer)
        {
            WriteBaseElement(serializer);
            if (!string.IsNullOrEmpty(this.MapDataRegionName))
                serializer.WriteElementString("MapDataRegionName", this.MapDataRegionName);
            if (this.MapBindingFieldPairs != null && this.MapBindingFieldPairs.Count > 0)
                this.MapBindingFieldPairs.WriteElement(serializer);
            if (this.MapFieldDefinitions != null && this.MapFieldDefinitions.Count > 0)
                this.MapFieldDefinitions.WriteElement(serializer);
            if (this.MapSpatialData is MapShapefile)
                (this.MapSpatialData as MapShapefile).WriteElement(serializer);
            else if (this.MapSpatialData is MapSpatialDataRegion)
                (this.MapSpatialData as MapSpatialDataRegion).WriteElement(serializer);
            else if (this.MapSpatialData is MapSpatialDataSet)
                (this.MapSpatialData as MapSpatialDataSet).WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.DataElementName))
                serializer.WriteElementString("DataElementName", this.DataElementName);
            if (this.DataElementOutput != DataElementOutputs.Auto)
                serializer.WriteElementString("DataElementOutput", ReportUtil.GetString(this.DataElementOutput));
        }

        #endregion
    }
}
