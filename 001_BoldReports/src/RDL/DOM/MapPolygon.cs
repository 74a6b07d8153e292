/*
 * Models a single polygon of a polygon layer: the VectorData and MapFields from MapSpatialElement,
 * plus an optional marker template, an optional polygon template and two flags. The reading
 * constructor fills the templates and flags and hands other children to the base reader.
 * WriteElement writes the templates first, then the flags, then the base data.
 */
using System.Xml.Serialization;
using BoldReports.RDL.DOM;
using Bold.Licensing;
using BoldReports.Base.Utils;
using BoldReports.Web.ReportDesigner;

namespace BoldReports.RDL.DOM
{
    public class MapPolygon : MapSpatialElement
    {
        #region Properties

        public bool UseCustomPolygonTemplate { get; set; }

        public MapPolygonTemplate MapPolygonTemplate { get; set; }
        
        public bool UseCustomCenterPointTemplate { get; set; }

        /// <summary>
        /// Both templates are read and written whatever the two flags hold.
        /// </summary>
        public MapMarkerTemplate MapMarkerTemplate { get; set; }

        #endregion

        #region Constructor

        public MapPolygon()
            : base()
        {
        }

        public MapPolygon(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapPolygon"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapMarkerTemplate"))
                        this.MapMarkerTemplate = new MapMarkerTemplate(serializer);
                    else if (serializer.IsElement("MapPolygonTemplate"))
                        this.MapPolygonTemplate = new MapPolygonTemplate(serializer);
                    else if (serializer.IsValueElement("UseCustomCenterPointTemplate"))
                        this.UseCustomCenterPointTemplate = serializer.ReadValueElementValue().GetBoolean();
                    else if (serializer.IsValueElement("UseCustomPolygonTemplate"))
                        this.UseCustomPolygonTemplate = serializer.ReadValueElementValue().GetBoolean();
                    else
                        this.UpdateBaseProperty(serializer);

                }
                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapPolygon");
            if (this.MapMarkerTemplate != null)
                this.MapMarkerTemplate.WriteElement(serializer);
            if (this.MapPolygonTemplate != null)
                this.MapPolygonTemplate.WriteElement(serializer);
            // Flags are written only when true, so false and absent read back the same. The output
            // order is templates, flags, then VectorData and MapFields, whatever order the input
            // used.
            if (this.UseCustomCenterPointTemplate)
                serializer.WriteElementString("UseCustomCenterPointTemplate", this.UseCustomCenterPointTemplate.GetString());
            if (this.UseCustomPolygonTemplate)
                serializer.WriteElementString("UseCustomPolygonTemplate", this.UseCustomPolygonTemplate.GetString());
            this.WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// These four methods follow the ShouldSerialize/Reset naming pattern: a flag counts as set
        /// only when true, and reset restores false.
        /// </summary>
        public bool ShouldSerializeUseCustomPolygonTemplate()
        {
            return UseCustomPolygonTemplate;
        }

        public void ResetUseCustomPolygonTemplate()
        {
            UseCustomPolygonTemplate = false;
        }

        public bool ShouldSerializeUseCustomCenterPointTemplate()
        {
            return UseCustomCenterPointTemplate;
        }
        public void ResetUseCustomCenterPointTemplate()
        {
            UseCustomCenterPointTemplate = false;
        }
        #endregion
    }
}
