/*
 * Reads a ChartMajorGridLines element from the report XML and writes it back. Every child setting
 * is handled by the ChartGridLines base: UpdateBaseProperty reads it and WriteBaseElement writes
 * it. This class supplies only the element name that frames them.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Major grid lines of a chart axis.
    /// </summary>
    public class ChartMajorGridLines : ChartGridLines
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ChartMajorGridLines class.
        /// </summary>
        public ChartMajorGridLines()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartMajorGridLines class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        public ChartMajorGridLines(ReportSerializer serializer)
        {
            // Consumes one node per pass until the closing ChartMajorGridLines tag, so the reader
            // is left on that end tag when the constructor returns.
            while (!serializer.IsEndElement("ChartMajorGridLines"))
            {
                // Ignorable nodes are stepped over without being handed to the base.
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
            serializer.WriteStartElement("ChartMajorGridLines");//Start ChartMajorGridLines element.
            // The base writes its child elements into whatever element is open, so this call must
            // come after WriteStartElement and before WriteEndElement.
            WriteBaseElement(serializer);
            serializer.WriteEndElement(); //End ChartMajorGridLines element.
        }

        #endregion
    }
}
