/*
 * Adds a ShowInColorScale flag to the appearance rule settings shared by the palette, range and
 * custom color rules.
 */
using BoldReports.Base.Utils;
using System;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// XmlInclude lets XmlSerializer handle the three subtypes when a property or list is typed as
    /// MapColorRule.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(MapColorPaletteRule))]
    [XmlInclude(typeof(MapColorRangeRule))]
    [XmlInclude(typeof(MapCustomColorRule))]
    public class MapColorRule : MapAppearanceRule
    {
        internal void UpdateMapColorRuleProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("ShowInColorScale"))
                ShowInColorScale = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else UpdateBaseProperty(serializer);
        }

        internal void WriteMapColorRuleElement(ReportSerializer serializer)
        {
            WriteBaseElement(serializer);
            // False is never written, and an absent element leaves the default false, so the flag
            // still round-trips.
            if (ShowInColorScale)
                serializer.WriteElementString("ShowInColorScale", ReportUtil.GetString(ShowInColorScale));
        }

        public bool ShowInColorScale { get; set; }
    } 
}
