/*
 * Marks where a scale range begins and reuses all value handling from GaugeInputValue. Every
 * non-ignorable child node up to the closing StartValue tag goes to UpdateBaseProperty. Writing
 * wraps the base elements in a StartValue element.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Definition instance of StartValue value.
    /// </summary>
    public class StartValue : GaugeInputValue
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="StartValue"/> class.
        /// </summary>
        public StartValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StartValue"/> class.
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer.</param>
        public StartValue(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("StartValue"))
            {
                if (!serializer.CanIgnore())
                {
                    // All matching is done by the base class; this type contributes only the
                    // element name.
                    UpdateBaseProperty(serializer);
                }

                // Advances after every node, so the loop stops on the closing StartValue tag.
                serializer.Read();
            }
        }

        #endregion //Construction

        #region Implementation

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("StartValue");
            // The base class writes the inner elements between the start and end tags written
            // here.
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }


        #endregion // Implementation
    }
}
