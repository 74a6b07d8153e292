/*
 * Holds a chart's series collection and derived series collection. They are filled from the
 * ChartData element by handing each known child to that collection's reading constructor. Each
 * list is written only when it has items, so chart data with no series still produces the
 * ChartData wrapper.
 */
namespace BoldReports.RDL.DOM
{
    public class ChartData
    {
        public ChartData()
        {
        }
        public ChartData(ReportSerializer serializer)
        {
            // Starting both lists empty means that markup lacking either element still yields
            // non-null collections. The parameterless constructor leaves them null, and
            // WriteElement accepts both states.
            this.ChartSeriesCollection = new ChartSeriesCollection();
            this.ChartDerivedSeriesCollection = new ChartDerivedSeriesCollection();
            while (!serializer.IsEndElement("ChartData"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("ChartSeriesCollection"))
                    {
                        ChartSeriesCollection = new ChartSeriesCollection(serializer);
                    }
                    else if (serializer.IsElement("ChartDerivedSeriesCollection"))
                    {                      
                        ChartDerivedSeriesCollection = new ChartDerivedSeriesCollection(serializer);
                    }
                }
                serializer.Read();
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartData");
            if (ChartSeriesCollection != null && ChartSeriesCollection.Count > 0)
            {
                ChartSeriesCollection.WriteElement(serializer);
            }
            if (ChartDerivedSeriesCollection != null && ChartDerivedSeriesCollection.Count > 0)
            {
                ChartDerivedSeriesCollection.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
        public ChartSeriesCollection ChartSeriesCollection { get; set; }
        public ChartDerivedSeriesCollection ChartDerivedSeriesCollection { get; set; }
        /// <summary>
        /// Uses the same test as WriteElement, so XmlSerializer and WriteElement agree on when the
        /// derived series are stored.
        /// </summary>
        public bool ShouldSerializeChartDerivedSeriesCollection()
        {
            return (ChartDerivedSeriesCollection != null && ChartDerivedSeriesCollection.Count > 0);
        }
    }
}
