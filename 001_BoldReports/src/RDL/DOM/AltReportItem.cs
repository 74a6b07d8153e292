/*
 * Reads an AltReportItem element into a single ReportItem and writes it back out. The reading
 * constructor moves the serializer forward one node at a time. For each report item element name
 * it recognizes, it hands the serializer to that item type's own reading constructor, which reads
 * the nested element. Writing works the same way in reverse: it opens the wrapper, picks the
 * runtime type of ReportItem to call that type's WriteElement, and then closes the wrapper.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Defines the Alternate output report items that will appear if an unknown extended element is published.
    /// </summary>
    public class AltReportItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AltReportItem"/> class.
        /// </summary>
        public AltReportItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AltReportItem"/> class.
        /// </summary>
        /// The Report Serializer.
        public AltReportItem(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("AltReportItem"))
            {
                // Read runs before any test, so the node that is current on entry (the
                // AltReportItem start tag) is never matched against the branches below.
                serializer.Read();
                if (serializer.CanIgnore()) continue;
                // Each match replaces ReportItem, so if several item elements appear, only the
                // last one read is kept. Element names not listed here are passed over with no
                // effect.
                if (serializer.IsElement("Textbox"))
                {
                    ReportItem = new TextBox(serializer);
                }
                else if (serializer.IsElement("Rectangle"))
                {
                    ReportItem = new Rectangle(serializer);
                }
                else if (serializer.IsElement("SubReport"))
                {
                    ReportItem = new SubReport(serializer);
                }
                else if (serializer.IsElement("Image"))
                {
                    ReportItem = new Image(serializer);
                }
                else if (serializer.IsElement("Line"))
                {
                    ReportItem = new Line(serializer);
                }
                else if (serializer.IsElement("Tablix"))
                {
                    ReportItem = new Tablix(serializer);
                }
                else if (serializer.IsElement("GaugePanel"))
                {
                    ReportItem = new GaugePanel(serializer);
                }
                else if (serializer.IsElement("Chart"))
                {
                    ReportItem = new Chart(serializer);
                }
                else if (serializer.IsElement("Map"))
                {
                    ReportItem = new Map(serializer);
                }
                else if (serializer.IsElement("CustomReportItem"))
                {
                    ReportItem = new CustomReportItem(serializer);
                }
            }
        }

        /// <summary>
        /// The AltReportItem wrapper is always written, even when ReportItem is null, which gives
        /// an empty element.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("AltReportItem");

            if (ReportItem != null)
            {
                // The type tests pick the matching derived class so that its own WriteElement is
                // called. A ReportItem of any type not listed here writes nothing inside the
                // wrapper.
                if (ReportItem is TextBox)
                {
                    (ReportItem as TextBox).WriteElement(serializer);
                }
                else if (ReportItem is Rectangle)
                {
                    (ReportItem as Rectangle).WriteElement(serializer);
                }
                else if (ReportItem is SubReport)
                {
                    (ReportItem as SubReport).WriteElement(serializer);
                }
                else if (ReportItem is Image)
                {
                    (ReportItem as Image).WriteElement(serializer);
                }
                else if (ReportItem is Line)
                {
                    (ReportItem as Line).WriteElement(serializer);
                }
                else if (ReportItem is Tablix)
                {
                    (ReportItem as Tablix).WriteElement(serializer);
                }
                else if (ReportItem is GaugePanel)
                {
                    (ReportItem as GaugePanel).WriteElement(serializer);
                }
                else if (ReportItem is Chart)
                {
                    (ReportItem as Chart).WriteElement(serializer);
                }
                else if (ReportItem is Map)
                {
                    (ReportItem as Map).WriteElement(serializer);
                }
                else if (ReportItem is CustomReportItem)
                {
                    (ReportItem as CustomReportItem).WriteElement(serializer);
                }
            }

            // Closes the AltReportItem element opened at the start, whether or not anything was
            // written inside it.
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the Report Item.
        /// </summary>
        /// The Report Item.
        public ReportItem ReportItem { get; set; }
    }
}
