/*
 * The labels of a gauge panel, read from and written to a GaugeLabels element in document order.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A collection of gauge labels.
    /// </summary>
    public class GaugeLabels : List<GaugeLabel>
    {
        /// <summary>
        /// Initializes a new instance of the GaugeLabels class.
        /// </summary>
        public GaugeLabels()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GaugeLabels class from the GaugeLabels element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public GaugeLabels(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("GaugeLabels"))
            {
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("GaugeLabel"))
                    this.Add(new GaugeLabel(serializer));
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("GaugeLabels");
            foreach (GaugeLabel label in this)
                label.WriteElement(serializer);
            serializer.WriteEndElement();
        }
    }
}
