/*
 * Polygon template settings on top of the shared MapSpatialElementTemplate fields: scale factor,
 * centre point offsets, label visibility and label placement, all kept as strings. Reading sends
 * these five to their properties and everything else to the base. Writing puts the base fields
 * first and then these five, leaving out empty values and the literal "0".
 */
using System;
using System.Xml.Serialization;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.DOM
{
    public class MapPolygonTemplate : MapSpatialElementTemplate
    {
        #region Properties

        public string ScaleFactor { get; set; }

        public string CenterPointOffsetX { get; set; }

        public string CenterPointOffsetY { get; set; }

        private string _showLabel;
        /// <summary>
        /// The getter turns any casing of true or false into "True" or "False" and returns other
        /// text unchanged. So "TRUE" is written back as "True", while an expression such as
        /// "=Parameters!P.Value" passes through as it is. The field itself keeps the raw text.
        /// </summary>
        public string ShowLabel
        {

            get
            {
                if (_showLabel != null)
                {
                    if (_showLabel.Equals("true", StringComparison.CurrentCultureIgnoreCase))
                        return "True";
                    else if (_showLabel.Equals("false", StringComparison.CurrentCultureIgnoreCase))
                        return "False";
                    else
                        return _showLabel;
                }

                return null;

            }
            set
            {
                _showLabel = value;
            }
        }


        public string LabelPlacement { get; set; }

        #endregion

        #region Constructor

        public MapPolygonTemplate()
            : base()
        {
        }

        /// <summary>
        /// Children that match none of the five names fall through to the base reader, which
        /// ignores names it does not know.
        /// </summary>
        public MapPolygonTemplate(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapPolygonTemplate"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("ScaleFactor"))
                        this.ScaleFactor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("CenterPointOffsetX"))
                        this.CenterPointOffsetX = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("CenterPointOffsetY"))
                        this.CenterPointOffsetY = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("ShowLabel"))
                        this.ShowLabel = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("LabelPlacement"))
                        this.LabelPlacement = serializer.ReadValueElementValue();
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
            serializer.WriteStartElement("MapPolygonTemplate");
            this.WriteBaseElement(serializer);
            // The zero test compares text, so "0" is left out but "0.0" or "0pt" is written. Null
            // and empty values are left out as well.
            if (!string.IsNullOrEmpty(this.ScaleFactor) && this.ScaleFactor != "0")
                serializer.WriteElementString("ScaleFactor", this.ScaleFactor);
            if (!string.IsNullOrEmpty(this.CenterPointOffsetX) && this.CenterPointOffsetX != "0")
                serializer.WriteElementString("CenterPointOffsetX", this.CenterPointOffsetX);
            if (!string.IsNullOrEmpty(this.CenterPointOffsetY) && this.CenterPointOffsetY != "0")
                serializer.WriteElementString("CenterPointOffsetY", this.CenterPointOffsetY);
            if (!string.IsNullOrEmpty(this.ShowLabel))
                serializer.WriteElementString("ShowLabel", this.ShowLabel);
            if (!string.IsNullOrEmpty(this.LabelPlacement))
                serializer.WriteElementString("LabelPlacement", this.LabelPlacement);

            serializer.WriteEndElement();
        }

        /// <summary>
        /// These return false only for the exact text "0". Null returns true, and WriteElement
        /// covers that case with its separate empty check.
        /// </summary>
        public bool ShouldSerializeScaleFactor()
        {
            return this.ScaleFactor != "0";
        }

        public bool ShouldSerializeCenterPointOffsetX()
        {
            return this.CenterPointOffsetX != "0";
        }

        public bool ShouldSerializeCenterPointOffsetY()
        {
            return this.CenterPointOffsetY != "0";
        }

        #endregion


    }
}
