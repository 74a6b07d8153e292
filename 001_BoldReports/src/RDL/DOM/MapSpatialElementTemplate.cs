/*
 * Abstract base holding the settings shared by map element templates: visibility, offsets, style,
 * label, tooltip, action and data element output. Subclasses hand unmatched children to
 * UpdateBaseProperty and call WriteBaseElement before writing their own fields. Default-looking
 * values are left out: a false Hidden, a "0" offset, an empty string or an Auto output writes
 * nothing.
 */
using System;
using System.Xml.Serialization;
using BoldReports.Base.Utils;
using BoldReports.RDL.DOM;
using BoldReports.Web;

namespace BoldReports.RDL.DOM
{
    public abstract class MapSpatialElementTemplate
    {

        #region Properties

        public string Hidden { get; set; }

        
        public string OffsetX { get; set; }

        
        public string OffsetY { get; set; }

        
        public Style Style { get; set; }

        
        public string Label { get; set; }

        
        public string ToolTip { get; set; }

        
        public ActionInfo ActionInfo { get; set; }

        public string DataElementName { get; set; }

        public DataElementOutputs DataElementOutput { get; set; }

        public string DataElementLabel { get; set; }

        /// <summary>
        /// Auto is treated as the default, so only other outputs are serialised;
        /// ResetDataElementOutput restores Auto.
        /// </summary>
        public bool ShouldSerializeDataElementOutput()
        {
            return this.DataElementOutput != DataElementOutputs.Auto;
        }

        #endregion

        #region Constructor

        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            // Hidden is passed through GetBoolString on read and again on write; the other text
            // values are stored exactly as read. Any child not listed here is ignored, which lets
            // subclasses pass in every unmatched element.
            if (serializer.IsValueElement("Hidden"))
                this.Hidden = serializer.ReadValueElementValue().GetBoolString();
            else if (serializer.IsValueElement("OffsetX"))
                this.OffsetX = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("OffsetY"))
                this.OffsetY = serializer.ReadValueElementValue();
            else if (serializer.IsElement("Style"))
                this.Style = new Style(serializer);
            else if (serializer.IsValueElement("Label"))
                this.Label = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("ToolTip"))
                this.ToolTip = serializer.ReadValueElementValue();
            else if (serializer.IsElement("ActionInfo"))
                this.ActionInfo = new ActionInfo(serializer);
            else if (serializer.IsValueElement("DataElementName"))
                this.DataElementName = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("DataElementOutput"))
                this.DataElementOutput = ReportEnumConverter.GetDataElementOutput(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("DataElementLabel"))
                this.DataElementLabel = serializer.ReadValueElementValue();


        }

        /// <summary>
        /// These return false only for the exact text "0". Null returns true, but WriteBaseElement
        /// also leaves out null and empty offsets.
        /// </summary>
        public bool ShouldSerializeOffsetX()
        {
            return this.OffsetX != "0";
        }

        public bool ShouldSerializeOffsetY()
        {
            return this.OffsetY != "0";
        }

        #endregion

        #region Methods

        internal void WriteBaseElement(ReportSerializer serializer)
        {
            // Hidden is written unless it is null or equals "false" in any casing. So "FALSE" is
            // dropped, while "true" or an expression is written through GetBoolString.
            if (this.Hidden != null && !this.Hidden.Equals("false", StringComparison.CurrentCultureIgnoreCase))
                serializer.WriteElementString("Hidden", this.Hidden.GetBoolString());
            // Offsets are compared as text: "0" is dropped but "0.0" is written.
            if (!string.IsNullOrEmpty(this.OffsetX) && this.OffsetX != "0")
                serializer.WriteElementString("OffsetX", this.OffsetX);
            if (!string.IsNullOrEmpty(this.OffsetY) && this.OffsetY != "0")
                serializer.WriteElementString("OffsetY", this.OffsetY);
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Label))
                serializer.WriteElementString("Label", this.Label);
            if (!string.IsNullOrEmpty(this.ToolTip))
                serializer.WriteElementString("ToolTip", this.ToolTip);
            if (this.ActionInfo != null)
                this.ActionInfo.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.DataElementName))
                serializer.WriteElementString("DataElementName", this.DataElementName);
            // An explicit Auto read from the XML is not written back.
            if (this.DataElementOutput != DataElementOutputs.Auto)
                serializer.WriteElementString("DataElementOutput", this.DataElementOutput.GetString());
            if (!string.IsNullOrEmpty(this.DataElementLabel))
                serializer.WriteElementString("DataElementLabel", this.DataElementLabel);

        }

        public void ResetDataElementOutput()
        {
            this.DataElementOutput = DataElementOutputs.Auto;
        }
        #endregion

    }

}
