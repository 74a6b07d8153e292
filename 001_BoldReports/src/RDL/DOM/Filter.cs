/*
 * One filter: a FilterExpression string, an Operator converted into FilterOperators by
 * ReportEnumConverter, and a FilterValues list. Parsing starts from an empty FilterValues list and
 * fills each part from the matching child. Writing emits expression, operator and values in that
 * fixed order. Clone builds a new Filter with its own FilterValues list.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements Filter element of RDL.
    /// </summary>
    public class Filter
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Filter element of RDL.
        /// </summary>
        public Filter()
        {
        }
        /// <summary>
        /// Initializes a new instance of the Filter element of RDL.
        /// </summary>
        /// <param name="serializer"></param>
        public Filter(ReportSerializer serializer)
        {
            // Preset so that FilterValues is non-null after parsing, even if the element has no
            // FilterValues child.
            FilterValues = new FilterValues();
            while (!serializer.IsEndElement("Filter"))
            {
                serializer.Read();
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("FilterExpression"))
                        this.FilterExpression = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Operator"))
                        this.Operator = ReportEnumConverter.GetFilterOperators(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("FilterValues"))
                    {
                        this.FilterValues = new FilterValues(serializer);
                    }
                }
            }
        }

        #endregion //Constructor

        /// <summary>
        /// Writes the Filter element to the output.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Filter");
            serializer.WriteElementString("FilterExpression", this.FilterExpression);
            // The enum value is turned back into text with GetString before it is written.
            serializer.WriteElementString("Operator", this.Operator.GetString());
            // Called without a null check, so FilterValues must be non-null before writing. The
            // parsing constructor and Clone both set it, but the parameterless constructor leaves
            // it null.
            this.FilterValues.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the FilterExpression to the Filter.
        /// </summary>
        public string FilterExpression { get; set; }

        /// <summary>
        /// Gets or sets the Operator to the Filter.
        /// </summary>
        public FilterOperators Operator { get; set; }

        /// <summary>
        /// Gets or sets the FilterValues to the Filter.
        /// </summary>
        public FilterValues FilterValues { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// The copy gets a fresh FilterValues list filled from the result of Clone on this one.
        /// Adding or removing values on the copy therefore leaves the source list unchanged.
        /// </summary>
        public object Clone()
        {
            Filter filter = new Filter();
            filter.FilterExpression = this.FilterExpression;
            filter.FilterValues = new FilterValues();
            filter.FilterValues.AddRange((IEnumerable<FilterValue>)this.FilterValues.Clone());
            filter.Operator = this.Operator;
            return filter;
        }
        #endregion
    }
}
