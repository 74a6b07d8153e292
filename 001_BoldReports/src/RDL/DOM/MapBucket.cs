/*
 * Holds one bucket's start and end values as raw strings, read from StartValue and EndValue child
 * elements and written back in that order. No parsing or range check happens here, so an end value
 * below the start value passes through unchanged.
 */
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    public class MapBucket
    {
        public MapBucket()
        {
        }

        public MapBucket(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapBucket"))
            {
                if(!serializer.CanIgnore())
                {
                    if(serializer.IsValueElement("StartValue"))
                        StartValue = serializer.ReadValueElementValue();
                    else  if(serializer.IsValueElement("EndValue"))
                        EndValue = serializer.ReadValueElementValue();
                }
                serializer.Read();
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapBucket");
            // Empty strings are dropped on write, so a bucket with no values serializes as an
            // empty MapBucket element.
            if(!string.IsNullOrEmpty(StartValue))
                serializer.WriteElementString("StartValue", StartValue);
            if(!string.IsNullOrEmpty(EndValue))
                serializer.WriteElementString("EndValue", EndValue);
            serializer.WriteEndElement();
        }

        public string StartValue { get; set; }
        public string EndValue { get; set; }
    }
}
