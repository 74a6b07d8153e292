/*
 * The report's field list. It is read from a Fields element by passing each Field child to the
 * Field parser, and written back as the same wrapper with the fields in list order.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements Fields element of RDL.
    /// </summary>
    public class Fields : List<Field>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Fields element of RDL.
        /// </summary>
        public Fields()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Fields element of RDL.
        /// </summary>
        /// <param name="serializer"></param>
        public Fields(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Fields"))
            {
                // Read runs before each test, so the Fields start tag is skipped. Only Field
                // children are kept, and anything else is passed over until the Fields end tag.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("Field"))
                {
                    this.Add(new Field(serializer));
                }
            }
        }
        #endregion //Constructor

        /// <summary>
        /// Writes the Fields element to the output.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Fields");
            foreach (Field field in this)
            {
                field.WriteElement(serializer);

            }
            serializer.WriteEndElement();
        }
    }
}
