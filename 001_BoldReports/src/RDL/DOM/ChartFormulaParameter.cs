/*
 * Holds one formula parameter: a Name kept as an XML attribute, plus optional Value and Source
 * strings.
 */
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    public class ChartFormulaParameter
    {
        public ChartFormulaParameter()
        {
        }
        public ChartFormulaParameter(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartFormulaParameter"))
            {
                if (!serializer.CanIgnore())
                {
                    // The attribute test runs first on every node. A node that carries a Name
                    // attribute therefore sets Name and is not tested as Value or Source in the
                    // same pass.
                    if (serializer.HasAttribute("Name"))
                    {
                        Name = serializer.GetAttribute("Name");
                    }
                    else if(serializer.IsValueElement("Value"))
                    {
                        Value = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Source"))
                    {
                        Source = serializer.ReadValueElementValue();
                    }
                }
                serializer.Read();
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartFormulaParameter");
            // Name is written as an attribute every time, while Value and Source are written only
            // when they are non-empty.
            serializer.WriteAttributeString("Name", Name);
            if(!string.IsNullOrEmpty(Value))
                serializer.WriteElementString("Value", Value);
            if (!string.IsNullOrEmpty(Source))
                serializer.WriteElementString("Source", Source);
            serializer.WriteEndElement();
        }
        /// <summary>
        /// XmlAttribute tells XmlSerializer to store Name as an attribute, which matches what
        /// WriteElement does.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name
        {
            get;
            set;
        }
        public string Value
        {
            get;
            set;
        }
        public string Source
        {
            get;
            set;
        }
    }
}
