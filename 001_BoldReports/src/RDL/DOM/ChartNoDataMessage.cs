/*
 * Reads and writes a chart's no-data message by reusing every title property that ChartTitle
 * handles. The reading constructor and WriteElement only add the ChartNoDataMessage wrapper around
 * that base handling.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A class defines the appearance and the stype of the no data message of a chart.
    /// </summary>
    public class ChartNoDataMessage : ChartTitle
    {
        public ChartNoDataMessage()
        {
        }

        public ChartNoDataMessage(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartNoDataMessage"))
            {
                // Each non-ignorable node up to the closing tag is handed to the base reader
                // before the serializer advances, including the node that is current on entry.
                if (!serializer.CanIgnore())
                {
                    UpdateBaseProperty(serializer);
                }

                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartNoDataMessage");

            WriteBaseElement(serializer);

            serializer.WriteEndElement();
        }
    }
}
