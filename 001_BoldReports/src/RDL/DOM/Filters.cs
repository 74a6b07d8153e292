/*
 * The filter list. It is read from a Filters element by handing each Filter child to the Filter
 * parser, and written back as the same wrapper with each filter in list order.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements Filters element of RDL.
    /// </summary>
    public class Filters : List<Filter>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Filters element of RDL.
        /// </summary>
        public Filters()
        {
        }
        /// <summary>
        /// Initializes a new instance of the Filters element of RDL.
        /// </summary>
        /// <param name="serializer"></param>
        public Filters(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Filters"))
            {
                // Read advances before each check, so the Filters start tag is skipped. Children
                // other than Filter are ignored until the Filters end tag.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("Filter"))
                    Add(new Filter(serializer));
            }
        }

        #endregion //Constructor

        /// <summary>
        /// Writes the Filters to the output.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper is emitted even for an empty list.
            serializer.WriteStartElement("Filters");

            foreach (var filter in this)
            {
                filter.WriteElement(serializer);
            }

            serializer.WriteEndElement();
        }
    }
}
