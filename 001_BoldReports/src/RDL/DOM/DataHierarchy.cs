/*
 * Models a data hierarchy as a list of DataMembers. DataColumnHierarchy and DataRowHierarchy are
 * subclasses that differ only in the element name they read up to and write. The base class
 * supplies UpdateBaseProperty, which reads a DataMembers child at the serializer's current node,
 * and WriteBaseElement, which writes it. Each subclass wraps these between its own start and end
 * tags. CustomData writes these wrappers itself and calls only WriteBaseElement.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Defines a hierarchy of data member group between data column and row.
    /// </summary>
    public class DataHierarchy
    {
        /// <summary>
        /// Gets or sets the collection of RDL data members.
        /// </summary>
        public DataMembers DataMembers { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataHierarchy"/> class.
        /// </summary>
        public DataHierarchy()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataHierarchy"/> class.
        /// </summary>
        /// The serializer.
        public DataHierarchy(ReportSerializer serializer)
        {
            // Starts with an empty list, so after this constructor DataMembers is never null, even
            // if no DataMembers child appears.
            DataMembers = new DataMembers();
            while (!serializer.IsEndElement("DataHierarchy"))
            {
                // Only a DataMembers child is read; every other node is passed over by the Read
                // below.
                if (!serializer.CanIgnore() && serializer.IsElement("DataMembers"))
                {
                    DataMembers = new DataMembers(serializer);
                }

                serializer.Read();
            }
        }

        /// <summary>
        /// Looks only at the current node and does not move the serializer forward; the calling
        /// loop owns the reading position. A second DataMembers child replaces the first.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsElement("DataMembers"))
            {
                DataMembers = new DataMembers(serializer);
            }
        }

        internal void WriteBaseElement(ReportSerializer serializer)
        {
            // Null and empty lists are both left out, so no empty DataMembers tag is written.
            if (DataMembers != null && DataMembers.Count > 0)
            {
                DataMembers.WriteElement(serializer);
            }
        }
    }

    /// <summary>
    /// Defines a hierarchy of data member group to describe data column group.
    /// </summary>
    public class DataColumnHierarchy : DataHierarchy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataColumnHierarchy"/> class.
        /// </summary>
        public DataColumnHierarchy()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataColumnHierarchy"/> class.
        /// </summary>
        /// The serializer.
        public DataColumnHierarchy(ReportSerializer serializer)
        {
            // This constructor chains to the parameterless base constructor, so unlike the base
            // reading constructor it leaves DataMembers null until a DataMembers child is read.
            while (!serializer.IsEndElement("DataColumnHierarchy"))
            {
                serializer.Read();
                if (serializer.CanIgnore()) continue;
                UpdateBaseProperty(serializer);
            }
        }

        /// <summary>
        /// Writes the same wrapper-plus-members output that CustomData builds by hand.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataColumnHierarchy");

            WriteBaseElement(serializer);

            serializer.WriteEndElement();
        }
    }

    /// <summary>
    /// Defines a hierarchy of data member group to describe data row group.
    /// </summary>
    public class DataRowHierarchy : DataHierarchy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataRowHierarchy"/> class.
        /// </summary>
        public DataRowHierarchy()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataRowHierarchy"/> class.
        /// </summary>
        /// The serializer.
        public DataRowHierarchy(ReportSerializer serializer)
        {
            // Same as the column hierarchy: DataMembers stays null until a DataMembers child is
            // read.
            while (!serializer.IsEndElement("DataRowHierarchy"))
            {
                serializer.Read();
                if (serializer.CanIgnore()) continue;

                UpdateBaseProperty(serializer);
            }
        }

        /// <summary>
        /// An empty hierarchy still writes an empty DataRowHierarchy element.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataRowHierarchy");

            WriteBaseElement(serializer);

            serializer.WriteEndElement();
        }
    }
}
