/*
 * List of chart legends. It reads a ChartLegends element by creating one ChartLegend per
 * ChartLegend child, and writes them back in list order inside a ChartLegends element.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    public class ChartLegends : List<ChartLegend>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartLegends class.
        /// </summary>
        public ChartLegends()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartLegends class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        public ChartLegends(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartLegends"))
            {
                // Read comes before the test so the ChartLegends start tag itself is never checked
                // as a child. Each ChartLegend constructor stops on its own end tag, which the
                // next pass then moves past.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("ChartLegend"))
                {
                    this.Add(new ChartLegend(serializer));
                }
            }
        }

        #endregion

        #region Writer

        internal void WriteElement(ReportSerializer serializer)
        {
            // An empty list still writes an empty ChartLegends element.
            serializer.WriteStartElement("ChartLegends");
            foreach (ChartLegend legend in this)
            {
                legend.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        #endregion
    }
}
