/*
 * A list of ScaleRange items, read from the ScaleRange children of a ScaleRanges element. They are
 * written back in list order inside a single ScaleRanges wrapper.
 */
namespace BoldReports.RDL.DOM
{
    using System.Collections.Generic;
    /// <summary>
    /// Definition instance of ScaleRanges value.
    /// </summary>
    public class ScaleRanges : List<ScaleRange>
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleRanges"/> class.
        /// </summary>
        public ScaleRanges()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleRanges"/> class.
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public ScaleRanges(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ScaleRanges"))
            {
                // Other child elements are skipped. Each ScaleRange is read fully by its own
                // constructor before the next Read.
                if (!serializer.CanIgnore() && serializer.IsElement("ScaleRange"))
                {
                    this.Add(new ScaleRange(serializer));
                }

                // Advances after every node, including the ones that were skipped.
                serializer.Read();
            }
        }

        #endregion //Construction

        #region Implementation

        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper element is written even for an empty list.
            serializer.WriteStartElement("ScaleRanges");
            foreach (ScaleRange scaleRange in this)
                scaleRange.WriteElement(serializer);

            serializer.WriteEndElement();
        }
        #endregion
    }
}
