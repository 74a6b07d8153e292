/*
 * One row of the tablix corner: its corner cells in order, read from and written to a
 * TablixCornerRow element.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A row of cells in the corner of a tablix.
    /// </summary>
    public class TablixCornerRow : List<TablixCornerCell>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the TablixCornerRow class.
        /// </summary>
        public TablixCornerRow()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TablixCornerRow class from the TablixCornerRow element
        /// the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public TablixCornerRow(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("TablixCornerRow"))
            {
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("TablixCornerCell"))
                    this.Add(new TablixCornerCell(serializer));
            }
        }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("TablixCornerRow");
            foreach (TablixCornerCell cell in this)
                cell.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Returns a new row holding copies of the cells.
        /// </summary>
        public object Clone()
        {
            TablixCornerRow row = new TablixCornerRow();
            row.AddRange(ReportDOMExtensions.Clone(this));
            return row;
        }

        #endregion
    }
}
