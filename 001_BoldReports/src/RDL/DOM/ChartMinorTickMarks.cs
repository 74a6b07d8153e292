/*
 * Same reading and writing as the major tick mark class, but tied to the ChartMinorTickMarks
 * element name, with all property handling inherited from ChartTickMarks.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Specify the minor tick mark options.
    /// </summary>
    public class ChartMinorTickMarks : ChartTickMarks
    {
        #region Constructor

        /// <summary>
        /// Constructor for chart implementation model.
        /// </summary>
        public ChartMinorTickMarks()
        {
        }
        /// <summary>
        /// Serializer constructor for chart implementation model
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        public ChartMinorTickMarks(ReportSerializer serializer)
        {
            // The loop ends only at the ChartMinorTickMarks end element, so all of its children
            // are read under this name.
            while (!serializer.IsEndElement("ChartMinorTickMarks"))
            {
                if (serializer.CanIgnore())
                {
                    serializer.Read();
                    continue;
                }
                // The base matcher sets at most one property per node and leaves advancing the
                // cursor to the Read below.
                this.UpdateBaseProperty(serializer);

                serializer.Read();
            }

        }
        /// <summary>
        /// Report serialization implementation mode
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartMinorTickMarks");
            // The wrapper is written even when the base writer adds no children.
            this.WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion // Constructors

    }
}
