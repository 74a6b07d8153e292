/*
 * Keeps the report's data set definitions in document order and maps them to a DataSets element.
 * Reading builds one DataSet for each DataSet child, and writing emits each one in list order
 * inside one wrapper.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
   public class DataSets:List<DataSet>
    {
        public DataSets()
        {
        }

        public DataSets(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("DataSets"))
            {
                serializer.Read();

                if (serializer.CanIgnore())
                    continue;

                // Children other than DataSet are passed over without being stored.
                if (serializer.IsElement("DataSet"))
                {
                    this.Add(new DataSet(serializer));
                }
            }
        }

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataSets");
            foreach (DataSet dataset in this)
            {
                dataset.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        #endregion
    }

}
