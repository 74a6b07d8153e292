/*
 * Reads and writes the ChartMajorTickMarks element. It loops to its own end element, passes each
 * node that cannot be ignored to the shared UpdateBaseProperty, and on write places the shared
 * children between its own tags.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Specify the major tick mark options.
    /// </summary>
    public class ChartMajorTickMarks : ChartTickMarks
    {
        #region Constructor

        /// <summary>
        /// Constructor for chart implementation model.
        /// </summary>
        public ChartMajorTickMarks(): base()
        {
        }
        /// <summary>
        /// Serializer constructor for chart implementation model
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        public ChartMajorTickMarks(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartMajorTickMarks"))
            {
                if (serializer.CanIgnore())
                {
                    serializer.Read();
                    continue;
                }
                // The base class matches the node. Unknown children are passed over by the Read
                // below.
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
            serializer.WriteStartElement("ChartMajorTickMarks");
            // All child elements come from the base writer, so only the wrapper name differs from
            // the minor tick mark form.
            this.WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion // Constructors

    }
}
