/*
 * Holds the value strings of one chart data point: X, Y, Size, High, Low, Start, End, Mean and
 * Median. They are stored exactly as read, without parsing, and each is written back only when it
 * is non-empty.
 */
namespace BoldReports.RDL.DOM
{
    public class ChartDataPointValues
    {
        public ChartDataPointValues()
        {
        }
        public ChartDataPointValues(ReportSerializer serializer)
        {            
            // Every field is optional and the elements may come in any order. An element read
            // twice keeps its last value, and unknown children are skipped by the Read at the
            // bottom of the loop.
            while (!serializer.IsEndElement("ChartDataPointValues"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("X"))
                    {
                        X = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Y"))
                    {
                        Y = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Size"))
                    {
                        Size = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("High"))
                    {
                        High = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Low"))
                    {
                        Low = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Start"))
                    {
                        Start = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("End"))
                    {
                        End = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Mean"))
                    {
                        Mean = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Median"))
                    {
                        Median = serializer.ReadValueElementValue();
                    }
                }
                serializer.Read();
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            // Output order is fixed whatever the input order, and a null or empty string writes
            // nothing. For example, with only Y set to 10, the result is a ChartDataPointValues
            // element holding a single Y child with text 10. When all nine fields are empty, an
            // empty wrapper is written.
            serializer.WriteStartElement("ChartDataPointValues");
            if(!string.IsNullOrEmpty(X))
                serializer.WriteElementString("X", X);
            if (!string.IsNullOrEmpty(Y))
                serializer.WriteElementString("Y", Y);
            if (!string.IsNullOrEmpty(Size))
                serializer.WriteElementString("Size", Size);
            if (!string.IsNullOrEmpty(High))
                serializer.WriteElementString("High", High);
            if (!string.IsNullOrEmpty(Low))
                serializer.WriteElementString("Low", Low);
            if (!string.IsNullOrEmpty(Start))
                serializer.WriteElementString("Start", Start);
            if (!string.IsNullOrEmpty(End))
                serializer.WriteElementString("End", End);
            if (!string.IsNullOrEmpty(Mean))
                serializer.WriteElementString("Mean", Mean);
            if (!string.IsNullOrEmpty(Median))
                serializer.WriteElementString("Median", Median);
            serializer.WriteEndElement();
        }
        /// <summary>
        /// An empty string set on any of these fields is dropped on save, just like null, so the
        /// two cannot be told apart after a round trip.
        /// </summary>
        public string X { get; set; }
        public string Y { get; set; }
        public string Size { get; set; }
        public string High { get; set; }
        public string Low { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public string Mean { get; set; }
        public string Median { get; set; }
    }
}
