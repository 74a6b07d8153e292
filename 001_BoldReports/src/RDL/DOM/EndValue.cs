/*
 * Marks where a scale range ends and reuses all value handling from GaugeInputValue. Every non-
 * ignorable node up to the closing EndValue tag goes to UpdateBaseProperty; writing wraps the
 * base elements in an EndValue element.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The end value of a gauge scale range.
    /// </summary>
    public class EndValue : GaugeInputValue
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the EndValue class.
        /// </summary>
        public EndValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the EndValue class from the EndValue element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public EndValue(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("EndValue"))
            {
                if (!serializer.CanIgnore())
                {
                    UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("EndValue");
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
