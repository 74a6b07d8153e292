/*
 * Models a default value that comes either from a DataSetReference or from a literal Values list.
 * The reading constructor starts with an empty Values list, then replaces it or sets
 * DataSetReference as those children are found. WriteElement writes the reference first and writes
 * the list only when it has items. A copy constructor and a ShouldSerialize/Reset pair support
 * copying and serializer-driven output.
 */
using System.Collections.Generic;
using System.Linq;
using BoldReports.Base.Utils;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements DefaultValue element of RDL.
    /// </summary>
    public class DefaultValue
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the DefaultValue element of RDL.
        /// </summary>
        public DefaultValue()
        {
        }
        /// <summary>
        /// Initializes a new instance of the DefaultValue element of RDL.
        /// </summary>
        /// <param name="serializer"></param>
        public DefaultValue( ReportSerializer serializer)
        {
            // Preset so that a DefaultValue without a Values child still ends up with a non-null,
            // empty list.
            this.Values = new Values();
            while (!serializer.IsEndElement("DefaultValue"))
            {
                serializer.Read();
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("DataSetReference"))
                    {
                        this.DataSetReference = new DataSetReference(serializer);
                    }
                    else if (serializer.IsElement("Values"))
                    {
                         this.Values = new Values(serializer);
                    }
                }
            }

        }
        #endregion

        /// <summary>
        /// Writes the DefaultValue element to the output.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DefaultValue");
            if (this.DataSetReference != null)
            {
                this.DataSetReference.WriteElement(serializer);
            }
            // An empty list is left out, so a parsed element that had no Values child is written
            // back without one.
            if (this.Values != null && this.Values.Count() > 0)
            {
                this.Values.WriteElement(serializer);
            }
            serializer.WriteEndElement();
         }

        #region Properties

        /// <summary>
        /// Gets or sets the DataSetReference.
        /// </summary>
        public DataSetReference DataSetReference { get; set; }

        /// <summary>
        /// Gets or sets the Values.
        /// </summary>
        [XmlArray("Values")]
        [XmlArrayItem("Value")]
        public Values Values { get; set; }

        /// <summary>
        /// A null source leaves both properties null, so Values is null here, unlike after parsing.
        /// Otherwise Values becomes a new list filled from the result of Clone on the source list,
        /// so the two instances never share one list object.
        /// </summary>
        public DefaultValue(DefaultValue defaultValues)
        {
            if (defaultValues != null)
            {
                if (defaultValues.DataSetReference != null)
                    this.DataSetReference = new DataSetReference(defaultValues.DataSetReference);
                if (defaultValues.Values != null)
                {
                    this.Values = new DOM.Values();
                    this.Values.AddRange((IEnumerable<string>)defaultValues.Values.Clone());
                }
            }
        }
        /// <summary>
        /// Follows the same rule as WriteElement: a null or empty list is not serialized.
        /// </summary>
        public bool ShouldSerializeValues()
        {
            return this.Values != null && this.Values.Count > 0;
        }
        public void ResetValues()
        {
            // Resets to an empty list rather than null, so code that reads Values after a reset
            // does not meet null.
            this.Values = new Values();            
        }

        #endregion
    }
}
