/*
 * Reads and writes a Line report item, which has no children of its own. Every child goes to
 * ReportItem's UpdateBaseProperty, and the writer emits only the base children inside the Line
 * element.
 */
namespace BoldReports.RDL.DOM
{
    #region Line
    /// <summary>
    /// Defines the Line.
    /// </summary>
    public class Line : ReportItem
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="Line"/> class.
        /// </summary>
        public Line() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Line"/> class.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        public Line(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Line"))
            {
                if (!serializer.CanIgnore())
                    UpdateBaseProperty(serializer);
                // Advancing after every node keeps the loop moving to the Line end tag, where the
                // cursor is left for the caller.
                serializer.Read();
            }
        }

        /// <summary>
        /// Write the Line element to report.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Line");
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
    }
    #endregion
}
