/*
 * List of chart series. It reads a ChartSeriesCollection element by building one ChartSeries per
 * ChartSeries child, and writes them back in list order inside a ChartSeriesCollection element.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    public class ChartSeriesCollection : List<ChartSeries>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartSeriesCollection class.
        /// </summary>
        public ChartSeriesCollection()
        { 
        }

        /// <summary>
        /// Initializes a new instance of the ChartSeriesCollection class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        public ChartSeriesCollection(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartSeriesCollection"))
            {
                // Read comes first so the collection's own start tag is never tested as a child;
                // children that are not ChartSeries are passed over.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("ChartSeries"))
                {
                    this.Add(new ChartSeries(serializer));
                }
            }
        }

        #endregion

        #region Writer

        internal void WriteElement(ReportSerializer serializer)
        {
            // An empty collection still produces an empty ChartSeriesCollection element.
            serializer.WriteStartElement("ChartSeriesCollection");
            foreach (ChartSeries CS in this)
            {
                CS.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        #endregion
    }
}
