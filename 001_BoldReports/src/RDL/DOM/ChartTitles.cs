/*
 * Reads a run of ChartTitle elements into a list and writes them back, in list order, inside a
 * ChartTitles element. Each title reads its own element through its constructor. On write, the
 * collection writes each ChartTitle start and end tag itself and lets the title fill in only the
 * children.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Collection of chart titles.
    /// </summary>
    public class ChartTitles : List<ChartTitle>
    {
        /// <summary>
        /// Constructor for chart implementation model.
        /// </summary>
        public ChartTitles()
        {
        }
        /// <summary>
        /// Serializer constructor for chart implementation model
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        public ChartTitles(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartTitles"))
            {
                // The cursor advances before testing, so the node the loop starts on is never
                // taken as a title.
                serializer.Read();      // move to next element
                if (serializer.CanIgnore())
                    continue;

                // Elements other than ChartTitle are passed over, so a wrapper with no titles
                // gives an empty list.
                if (serializer.IsElement("ChartTitle"))
                {
                    Add(new ChartTitle(serializer));
                }
            }
        }
        /// <summary>
        /// Report serialization implementation mode
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartTitles");
            foreach (ChartTitle item in this)
            {
                // WriteBaseElement writes only the title's contents, so the ChartTitle tags have
                // to be written here.
                serializer.WriteStartElement("ChartTitle");
                item.WriteBaseElement(serializer);
                serializer.WriteEndElement();
            }
            serializer.WriteEndElement();
        }
    }
}
