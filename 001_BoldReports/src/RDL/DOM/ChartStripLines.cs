/*
 * Reads a run of ChartStripLine elements into a list and writes them back, in list order, inside
 * one ChartStripLines element. Each child element is handed to the ChartStripLine constructor,
 * which reads that element's contents, and reading stops at the matching end element.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Collection of chart strip lines.
    /// </summary>
    public class ChartStripLines : List<ChartStripLine>
    {
        /// <summary>
        /// Constructor for chart implementation model.
        /// </summary>
        public ChartStripLines()
        {
        }
        /// <summary>
        /// Serializer constructor for chart implementation model
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        public ChartStripLines(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartStripLines"))
            {
                // The cursor advances before any test, so the node the loop starts on is never
                // taken as a strip line, and after each item the cursor moves on from where that
                // item's constructor stopped.
                serializer.Read();      // move to next element
                if (serializer.CanIgnore())
                    continue;

                // Any other element is passed over, so a wrapper with no ChartStripLine children
                // gives an empty list.
                if (serializer.IsElement("ChartStripLine"))
                {
                    ChartStripLine item = new ChartStripLine(serializer);
                    Add(item);
                }
            }
        }
        /// <summary>
        /// Report serialization implementation mode
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper is written even when the list is empty.
            serializer.WriteStartElement("ChartStripLines");
            foreach (ChartStripLine item in this)
            {
                item.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }
}
