/*
 * Lists the formula parameters of a derived series. It reads each ChartFormulaParameter child
 * until the collection's closing tag and writes them back in list order.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    public class ChartFormulaParameters:List<ChartFormulaParameter>
    {       
        public ChartFormulaParameters() : base()
        {
        }
        public ChartFormulaParameters(ReportSerializer serializer)
        {
            // Read runs before the check, so the starting node is stepped over, and children other
            // than ChartFormulaParameter are ignored.
            while (!serializer.IsEndElement("ChartFormulaParameters"))
            {
                serializer.Read();

                if (!serializer.CanIgnore() && serializer.IsElement("ChartFormulaParameter"))
                {
                    this.Add(new ChartFormulaParameter(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartFormulaParameters");
            foreach (ChartFormulaParameter series in this)
            {
                series.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }
}
