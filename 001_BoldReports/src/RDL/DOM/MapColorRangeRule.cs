/*
 * Reads and writes a color rule that spreads colors between a start, a middle and an end color, on
 * top of the shared color rule settings. The three colors stay strings exactly as they appear in
 * the markup, and any other child falls through to the inherited rule reader. Writing emits the
 * inherited settings first, then each non-empty color.
 */
namespace BoldReports.RDL.DOM
{
    public class MapColorRangeRule : MapColorRule
    {
        public MapColorRangeRule()
        {
        }

        public MapColorRangeRule(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapColorRangeRule"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("StartColor"))
                        StartColor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("MiddleColor"))
                        MiddleColor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("EndColor"))
                        EndColor = serializer.ReadValueElementValue();
                    else UpdateMapColorRuleProperty(serializer);
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapColorRangeRule");
            WriteMapColorRuleElement(serializer);
            if (!string.IsNullOrEmpty(StartColor)) serializer.WriteElementString("StartColor", StartColor);
            // Each color is independent, so a rule with only StartColor and EndColor writes no
            // MiddleColor element and reads back with MiddleColor null.
            if (!string.IsNullOrEmpty(MiddleColor)) serializer.WriteElementString("MiddleColor", MiddleColor);
            if (!string.IsNullOrEmpty(EndColor)) serializer.WriteElementString("EndColor", EndColor);
            serializer.WriteEndElement();
        }

        public string StartColor { get; set; }
        public string MiddleColor { get; set; }
        public string EndColor { get; set; }
    }
}
