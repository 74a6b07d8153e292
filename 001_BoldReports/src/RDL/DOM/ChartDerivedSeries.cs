/*
 * Holds a derived series: a DerivedSeriesFormula, the name of a source chart series, formula
 * parameters and an optional ChartSeries. The formula is read as text and converted through
 * ReportEnumConverter, and on write it is turned back into text through ReportUtil.GetString.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    public class ChartDerivedSeries
    {
        public ChartDerivedSeries()
        {
        }
        public ChartDerivedSeries(ReportSerializer serializer)
        {            
            // Parameters start as an empty list, so a series without ChartFormulaParameters still
            // has a usable collection. A ChartFormulaParameters element replaces that list.
            this.ChartFormulaParameters = new ChartFormulaParameters();
            while (!serializer.IsEndElement("ChartDerivedSeries"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("ChartSeries"))
                    {
                        ChartSeries = new ChartSeries(serializer);
                    }
                    else if (serializer.IsElement("SourceChartSeriesName"))
                    {
                        // The source series name is kept as plain text and is written only when it
                        // is non-empty.
                        SourceChartSeriesName = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsElement("DerivedSeriesFormula"))
                    {
                        DerivedSeriesFormula = ReportEnumConverter.GetDerivedSeriesFormula(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsElement("ChartFormulaParameters"))
                    {
                        ChartFormulaParameters = new ChartFormulaParameters(serializer);
                    }
                }
                serializer.Read();
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartDerivedSeries");
            // DerivedSeriesFormula is always written, and always first, whatever order it was read
            // in. The other parts follow only when they are set, and an empty parameter list is
            // left out.
            serializer.WriteElementString("DerivedSeriesFormula", BoldReports.Base.Utils.ReportUtil.GetString(DerivedSeriesFormula));
            if (ChartSeries != null)
            {
                ChartSeries.WriteElement(serializer);
            }
            if (!string.IsNullOrEmpty(SourceChartSeriesName))
            {
                serializer.WriteElementString("SourceChartSeriesName", SourceChartSeriesName);
            }
            if (ChartFormulaParameters != null && ChartFormulaParameters.Count > 0)
            {
                ChartFormulaParameters.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
        public ChartSeries ChartSeries
        {
            get;
            set;
        }
        public string SourceChartSeriesName
        {
            get;
            set;
        }
        public DerivedSeriesFormula DerivedSeriesFormula
        {
            get;
            set;
        }
        public ChartFormulaParameters ChartFormulaParameters
        {
            get;
            set;
        }
    }
}
