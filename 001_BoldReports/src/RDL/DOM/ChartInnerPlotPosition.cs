/*
 * Reads and writes the inner plot area's position, reusing the four float fields of the base
 * class.
 */
namespace BoldReports.RDL.DOM
{
    public class ChartInnerPlotPosition : ChartElementPosition
    {
        public ChartInnerPlotPosition()
        {
        }
        /// <summary>
        /// This constructor implicitly calls the parameterless base constructor. The loop here
        /// therefore owns the ChartInnerPlotPosition closing-tag check and passes each node to
        /// UpdateBaseProperty.
        /// </summary>
        public ChartInnerPlotPosition(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartInnerPlotPosition"))
            {
                if (!serializer.CanIgnore())
                {
                    UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartInnerPlotPosition");
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
    }
}
