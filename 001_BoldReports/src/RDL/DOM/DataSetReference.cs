/*
 * Names a data set together with the value and label fields taken from it, and converts the three
 * to and from a DataSetReference element. The copy constructor copies the three strings, so
 * assigning new values on the copy leaves the source unchanged.
 */
using System;

namespace BoldReports.RDL.DOM
{
    public class DataSetReference
    {
        /// <summary>
        /// Name of a data set for the report.
        /// </summary>
        public String DataSetName { set; get; }

        /// <summary>
        /// An expression that returns a Value for the data point.
        /// </summary>
        public String ValueField { set; get; }

        /// <summary>
        /// Label to associate with the data point.
        /// </summary>
        public String LabelField { set; get; }

        public DataSetReference()
        {
        }

        public DataSetReference(ReportSerializer serializer)
        {
            // Children may come in any order. A repeated child overwrites the earlier value, and
            // unknown children are skipped.
            while (!serializer.IsEndElement("DataSetReference"))
            {
                serializer.Read();

                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("DataSetName"))
                {
                    this.DataSetName = serializer.ReadValueElementValue();

                }
                else if (serializer.IsValueElement("ValueField"))
                {
                    this.ValueField = serializer.ReadValueElementValue();

                }
                else if (serializer.IsValueElement("LabelField"))
                {
                    this.LabelField = serializer.ReadValueElementValue();

                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataSetReference");

            // DataSetName and ValueField are written on every call whatever their value, while
            // LabelField is written only when it has text.
            serializer.WriteElementString("DataSetName", this.DataSetName);
            serializer.WriteElementString("ValueField", this.ValueField);

            if (!string.IsNullOrEmpty(this.LabelField))
            {
                serializer.WriteElementString("LabelField", this.LabelField);
            }

            serializer.WriteEndElement();
        }

        public DataSetReference(DataSetReference dataSetReference)
        {
            // A null source leaves all three fields null instead of throwing.
            if (dataSetReference != null)
            {
                this.DataSetName = dataSetReference.DataSetName;
                this.ValueField = dataSetReference.ValueField;
                this.LabelField = dataSetReference.LabelField;
            }
        }
    }
}
