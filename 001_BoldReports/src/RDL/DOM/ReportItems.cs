/*
 * The report items of a body, page header or footer, rectangle or cell. The reader hands each
 * report item element to the constructor of its type and keeps the items in document order; the
 * writer calls the WriteElement of each item's runtime type inside one ReportItems element.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A collection of report items.
    /// </summary>
    public class ReportItems : List<ReportItem>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ReportItems class.
        /// </summary>
        public ReportItems()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ReportItems class from the ReportItems element the
        /// serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ReportItems(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ReportItems"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                ReportItem item = ReadReportItem(serializer);
                if (item != null)
                    this.Add(item);
            }
        }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ReportItems");
            foreach (ReportItem item in this)
                WriteReportItem(serializer, item);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Reads the report item element the serializer is on with the constructor of its type;
        /// returns null when the element is no report item.
        /// </summary>
        internal static ReportItem ReadReportItem(ReportSerializer serializer)
        {
            if (serializer.IsElement("Textbox"))
                return new TextBox(serializer);
            if (serializer.IsElement("Rectangle"))
                return new Rectangle(serializer);
            if (serializer.IsElement("Subreport"))
                return new SubReport(serializer);
            if (serializer.IsElement("Image"))
                return new Image(serializer);
            if (serializer.IsElement("Line"))
                return new Line(serializer);
            if (serializer.IsElement("Tablix"))
                return new Tablix(serializer);
            if (serializer.IsElement("Chart"))
                return new Chart(serializer);
            if (serializer.IsElement("GaugePanel"))
                return new GaugePanel(serializer);
            if (serializer.IsElement("Map"))
                return new Map(serializer);
            if (serializer.IsElement("CustomReportItem"))
                return new CustomReportItem(serializer);
            return null;
        }

        /// <summary>
        /// Writes a report item through the WriteElement of its runtime type.
        /// </summary>
        internal static void WriteReportItem(ReportSerializer serializer, ReportItem item)
        {
            if (item is TextBox)
                (item as TextBox).WriteElement(serializer);
            else if (item is Rectangle)
                (item as Rectangle).WriteElement(serializer);
            else if (item is SubReport)
                (item as SubReport).WriteElement(serializer);
            else if (item is Image)
                (item as Image).WriteElement(serializer);
            else if (item is Line)
                (item as Line).WriteElement(serializer);
            else if (item is Tablix)
                (item as Tablix).WriteElement(serializer);
            else if (item is Chart)
                (item as Chart).WriteElement(serializer);
            else if (item is GaugePanel)
                (item as GaugePanel).WriteElement(serializer);
            else if (item is Map)
                (item as Map).WriteElement(serializer);
            else if (item is CustomReportItem)
                (item as CustomReportItem).WriteElement(serializer);
        }

        #endregion
    }
}
