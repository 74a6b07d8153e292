/*
 * Holds a chart's alignment settings (two flags and two position strings) and moves them between
 * the report XML and this object. The serializer constructor fills the properties from the child
 * elements of ChartAlignType. WriteElement writes them back inside a ChartAlignType element, but
 * only values that differ from their defaults.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    public class ChartAlignType
    {
        public ChartAlignType()
        {
        }
        public ChartAlignType(ReportSerializer serializer)
        {
            // Loops until the closing ChartAlignType tag; unknown child elements are skipped, and
            // a repeated element overwrites the earlier value.
            while (!serializer.IsEndElement("ChartAlignType"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("AxesView"))
                    {
                        AxesView = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Cursor"))
                    {
                        Cursor = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Position"))
                    {
                        Position = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("InnerPlotPosition"))
                    {
                        InnerPlotPosition = serializer.ReadValueElementValue();
                    }
                }
                // Advancing after the checks means the node current on entry is tested first; the
                // ChartAlignType start tag matches none of the names and is passed over.
                serializer.Read(); // Progress XmlReader
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartAlignType");
            // False flags and null or empty strings are omitted, so reading the output back leaves
            // them at their defaults of false and null.
            if (AxesView)
            {
                serializer.WriteElementString("AxesView", ReportUtil.GetString(AxesView));
            }
            if (Cursor)
            {
                serializer.WriteElementString("Cursor", ReportUtil.GetString(Cursor));
            }
            if (!string.IsNullOrEmpty(Position))
            {
                serializer.WriteElementString("Position", Position);
            }
            if (!string.IsNullOrEmpty(InnerPlotPosition))
            {
                serializer.WriteElementString("InnerPlotPosition", InnerPlotPosition);
            }
            serializer.WriteEndElement();
        }
        public bool AxesView { get; set; }
        public bool Cursor { get; set; }
        public string Position { get; set; }
        public string InnerPlotPosition { get; set; }
    }
}
