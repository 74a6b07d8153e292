/*
 * Abstract base for map shapes such as MapPolygon, holding a VectorData string and a MapFields
 * list. MapPolygon passes children it does not handle to UpdateBaseProperty and calls
 * WriteBaseElement after writing its own elements.
 */
using Bold.Licensing;
using BoldReports.RDL.DOM;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    public abstract class MapSpatialElement
    {
        #region Properties

        public string VectorData { get; set; }

        private MapFields _mapFields;
        public MapFields MapFields
        {
            get
            {
                return _mapFields;
            }
            // The setter copies only fields with a non-empty Value into a new list. Null or empty
            // input therefore gives an empty list, and fields read from XML without a value are
            // dropped.
            set
            {
                _mapFields = new MapFields();
                if (value != null && value.Count > 0)
                {
                    foreach(var field in value)
                        if(field.Value != null && field.Value.Length > 0)
                            _mapFields.Add(field);                    
                }
                
            }
        }

        #endregion

        #region Constructor

        internal void UpdateBaseProperty(ReportSerializer serializer)
        {    
            // Names other than VectorData and MapFields are ignored here.
            if (serializer.IsValueElement("VectorData"))
                this.VectorData = serializer.ReadValueElementValue();
            else if(serializer.IsElement("MapFields"))
                this.MapFields = new MapFields(serializer);            
        }        
        #endregion

        #region Methods

        internal void WriteBaseElement(ReportSerializer serializer)
        {
            if (!string.IsNullOrEmpty(VectorData))
                serializer.WriteElementString("VectorData", this.VectorData);
            // An empty field list writes no MapFields element, which matches
            // ShouldSerializeMapFields.
            if(this.MapFields != null && this.MapFields.Count > 0)
                this.MapFields.WriteElement(serializer);
        }

        public bool ShouldSerializeMapFields()
        {
            return this.MapFields != null && this.MapFields.Count > 0;
        }

        public void ResetMapFields()
        {
            this.MapFields = null;
        }
        #endregion

    }
}
