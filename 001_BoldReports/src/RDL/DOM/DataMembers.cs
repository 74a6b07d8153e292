/*
 * A list of DataMember objects. It reads every DataMember child up to the DataMembers end tag and
 * writes them back, in list order, inside one DataMembers element.
 */
namespace BoldReports.RDL.DOM
{
    using System.Collections.Generic;
    using System.Xml.Serialization;


    /// <summary>
    /// Defines the collection of data members.
    /// </summary>
    public class DataMembers : List<DataMember>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataMembers"/> class.
        /// </summary>
        public DataMembers()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataMembers"/> class.
        /// </summary>
        /// The serializer.
        public DataMembers(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("DataMembers"))
            {
                serializer.Read();
                if (serializer.CanIgnore()) continue;
                if (serializer.IsElement("DataMember"))
                {
                    // Each DataMember reads its own element. Children with other names are not
                    // added.
                    Add(new DataMember(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataMembers");

            // An empty list still writes an empty DataMembers element; DataHierarchy avoids this
            // by checking Count first.
            foreach (DataMember dataMember in this)
            {
                dataMember.WriteElement(serializer);
            }

            serializer.WriteEndElement();
        }
    }
}
