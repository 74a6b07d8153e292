/*
 * Supplies the position, outside-viewport docking, visibility, action and tooltip settings shared
 * by dockable map sub-items such as the distance scale. The distance scale reader passes the nodes
 * it does not recognize to UpdateMapDockableSubItemProperty, which falls back to the inherited
 * base reader. Its writer calls WriteMapDockableSubItemElement before writing its own elements.
 */
using BoldReports.Base.Utils;
using System;

namespace BoldReports.RDL.DOM
{
    public abstract class MapDockableSubItem : MapSubItem
    {
        #region Properties
        public string       Position { get; set; }
        public bool         DockOutsideViewport { get; set; }
        public string       Hidden { get; set; }
        public ActionInfo   ActionInfo { get; set; }
        public string       ToolTip { get; set; }
        #endregion

        #region Method
        internal void UpdateMapDockableSubItemProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Position"))
                Position = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("DockOutsideViewport"))
                DockOutsideViewport = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Hidden"))
                Hidden = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
            else if(serializer.IsElement("ActionInfo"))
                ActionInfo = new ActionInfo(serializer);
            else if(serializer.IsValueElement("ToolTip"))
                ToolTip = serializer.ReadValueElementValue();
            else UpdateBaseProperty(serializer);
        }

        internal void WriteMapDockableSubItemElement(ReportSerializer serializer)
        {
            WriteBaseElement(serializer);
            // DockOutsideViewport is always written, even when false, unlike the other settings
            // here.
            serializer.WriteElementString("DockOutsideViewport", ReportUtil.GetString(DockOutsideViewport));
            if(!string.IsNullOrEmpty(Position))
                serializer.WriteElementString("Position", Position);
            // Hidden is left out when it is null or equals false in any letter case, so "False"
            // and "FALSE" are skipped, while "True" or any other text is written after passing
            // through GetBoolString.
            if (Hidden != null && !Hidden.Equals("false", StringComparison.CurrentCultureIgnoreCase))
                serializer.WriteElementString("Hidden", ReportUtil.GetBoolString(Hidden));
            if (ActionInfo != null)
                ActionInfo.WriteElement(serializer);
            if(!string.IsNullOrEmpty(ToolTip))
                serializer.WriteElementString("ToolTip", ToolTip);
        }
        
        #endregion
    }
}
