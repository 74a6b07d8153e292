/*
 * The list of values that belongs to a filter. It is read from a FilterValues element by passing
 * each FilterValue child to its parser, and written back in list order inside the same wrapper.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements FilterValues element of RDL.
    /// </summary>
    public class FilterValues : List<FilterValue>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FilterValues element of RDL.
        /// </summary>
        public FilterValues()
        {
        }
        /// <summary>
        /// Initializes a new instance of the FilterValues element of RDL.
        /// </summary>
        /// <param name="serializer"></param>
        public FilterValues(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("FilterValues"))
            {
                // Read advances before each test, so the wrapper's start tag is skipped. Each
                // FilterValue child is handed over while the serializer is on its start tag.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("FilterValue"))
                {
                    Add(new FilterValue(serializer));
                }
            }
        }
        #endregion //Constructor

        /// <summary>
        /// Writes the FilterValues element to the output.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper is written even when the list is empty, so Filter.WriteElement always
            // emits a FilterValues element.
            serializer.WriteStartElement("FilterValues");
            foreach (var filterValue in this)
            {
                filterValue.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }
}
