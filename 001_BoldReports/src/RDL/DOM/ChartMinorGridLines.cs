/*
 * Reads a ChartMinorGridLines element and writes it back, with the same ChartGridLines base
 * parsing and writing every child. Only the surrounding element name differs from the major grid
 * lines.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Minor grid lines of a chart axis.
    /// </summary>
    public class ChartMinorGridLines : ChartGridLines
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ChartMinorGridLines class.
        /// </summary>
        public ChartMinorGridLines()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartMinorGridLines class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        public ChartMinorGridLines(ReportSerializer serializer)
        {
            // Moves forward one node at a time and stops on the closing ChartMinorGridLines tag,
            // leaving the reader there for the caller.
            while (!serializer.IsEndElement("ChartMinorGridLines"))
            {
                // Nodes the serializer marks as ignorable never reach UpdateBaseProperty.
                if (!serializer.CanIgnore())
                {
                    UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion
        #region Writer

        /// <summary>
        /// Writes the Element/XML node into the file that is represented by the ReportDeSerializer instance.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartMinorGridLines");//Start ChartMinorGridLines element.
            // Base content goes between the start and end tags written here, so the three calls
            // must stay in this order.
            WriteBaseElement(serializer);
            serializer.WriteEndElement(); //End ChartMinorGridLines element.
        }

        #endregion
    }
}
