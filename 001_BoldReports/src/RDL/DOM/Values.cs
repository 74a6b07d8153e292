/*
 * A list of strings read from and written to a Values element, with one Value child per item.
 * Reading keeps only Value children, in document order. Writing emits each item in list order and
 * turns a null item into an empty Value marked nil, so a null entry is written differently from an
 * empty string.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements Values element of RDL.
    /// </summary>
    public class Values : List<string>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Values element of RDL.
        /// </summary>
        public Values()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Values element of RDL.
        /// </summary>
        /// <param name="serializer"></param>
        public Values(ReportSerializer serializer)
        {           
            while (!serializer.IsEndElement("Values"))
            {
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsValueElement("Value"))
                {
                    this.Add(serializer.ReadValueElementValue());
                }
            }
        }

        #endregion //Constructor

        /// <summary>
        /// Writes the Values element to the output.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Values");
            foreach (var filter in this)
            {
                serializer.WriteStartElement("Value");
                // A null entry becomes an empty Value that carries nil="true" in the XML Schema
                // instance namespace. That namespace is declared on the element itself under the
                // d6p1 prefix, which the second attribute then uses.
                if (filter == null)
                {
                    serializer.WriteAttributeString(
                        "xmlns",
                        "d6p1",
                        null,
                        "http://www.w3.org/2001/XMLSchema-instance");
                    serializer.WriteAttributeString(
                        "d6p1",
                        "nil",
                        null,
                        "true");
                }
                else
                {
                    serializer.WriteValue(filter.GetString());
                }
                serializer.WriteEndElement();
            }
            serializer.WriteEndElement();
        }
    }
}
