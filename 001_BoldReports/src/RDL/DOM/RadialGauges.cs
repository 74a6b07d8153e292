/*
 * A list of RadialGauge items. It reads every RadialGauge child of a RadialGauges element and
 * writes them back in list order. Other child elements are skipped while reading.
 */
namespace BoldReports.RDL.DOM
{
    using System.Collections.Generic;

    /// <summary>
    /// Definition instance of RadialGauges value.
    /// </summary>
    public class RadialGauges : List<RadialGauge>
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="RadialGauges"/> class.
        /// </summary>
        public RadialGauges()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RadialGauges"/> class.
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public RadialGauges(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("RadialGauges"))
            {
                // Only RadialGauge children are added. Each one is parsed fully by its own
                // constructor before this loop reads on.
                if (!serializer.CanIgnore() && serializer.IsElement("RadialGauge"))
                {
                    this.Add(new RadialGauge(serializer));
                }

                // Advances after every node, including the ones that were skipped.
                serializer.Read();
            }
        }

        #endregion //Construction

        #region Implementation

        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper element is written even when the list is empty, which produces an empty
            // RadialGauges element.
            serializer.WriteStartElement("RadialGauges");
            foreach (RadialGauge radialGauge in this)
                radialGauge.WriteElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion
    }
}
