/*
 * A list of ReportParameter objects that is read from and written to a ReportParameters element,
 * with Clone to make a separate list. The reader moves forward first and then tests the node,
 * handing each ReportParameter element to that type's constructor. The writer emits each parameter
 * in list order inside one ReportParameters element.
 */
namespace BoldReports.RDL.DOM
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Holds the collection of <see cref="ReportParameter"/> object.
    /// </summary>
    public class ReportParameters : List<ReportParameter>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParameters"/> class.
        /// </summary>
        public ReportParameters()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParameters"/> class.
        /// </summary>
        /// The Report serializer.
        public ReportParameters(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ReportParameters"))
            {
                // Read runs before the test, so the ReportParameters start tag that is current on
                // entry is never matched.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("ReportParameter"))
                {
                    Add(new ReportParameter(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ReportParameters");
            // An empty list still writes an empty ReportParameters element.
            foreach (ReportParameter parameter in this)
            {
                parameter.WriteElement(serializer);
            }

            serializer.WriteEndElement();
        }

        /// <summary>
        /// Clones this report parameter.
        /// </summary>
        /// <returns>Collections of report parameter.</returns>
        public ReportParameters Clone()
        {
            ReportParameters reportParameters = new ReportParameters();
            // AddRange fills a new list with this list's elements in the same order. Adding or
            // removing parameters on the clone leaves this list unchanged, but the ReportParameter
            // objects themselves are not recreated here.
            reportParameters.AddRange(this);

            return reportParameters;
        }
    }
}
