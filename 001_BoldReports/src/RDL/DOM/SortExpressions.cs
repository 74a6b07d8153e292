/*
 * The sort of a data region, group or data member: a list of sort expressions, each a value
 * expression and a direction, read from and written to a SortExpressions element. An entry is a
 * SortBy (the schema's SortExpression element); the engine's own SortExpression
 * (BoldReports.RDL.Internal) holds an entry once it is evaluated.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A collection of sort expressions, applied in order.
    /// </summary>
    public class SortExpressions : List<SortBy>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SortExpressions class.
        /// </summary>
        public SortExpressions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SortExpressions class from the SortExpressions element
        /// the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public SortExpressions(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("SortExpressions"))
            {
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("SortExpression"))
                    this.Add(new SortBy(serializer));
            }
        }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("SortExpressions");
            foreach (SortBy sortExpression in this)
                sortExpression.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }

    /// <summary>
    /// An expression rows are sorted by, and the direction of the sort.
    /// </summary>
    public class SortBy
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SortBy class.
        /// </summary>
        public SortBy()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SortBy class from the SortExpression element
        /// the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public SortBy(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("SortExpression"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("Value"))
                    this.Value = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Direction"))
                    this.Direction = ReportEnumConverter.GetSortDirection(serializer.ReadValueElementValue());
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the expression rows are sorted by.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the direction of the sort.
        /// </summary>
        public SortDirection Direction { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("SortExpression");
            serializer.WriteElementString("Value", this.Value ?? string.Empty);
            if (this.Direction != SortDirection.Ascending)
                serializer.WriteElementString("Direction", ReportUtil.GetString(this.Direction));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
