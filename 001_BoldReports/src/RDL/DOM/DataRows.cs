/*
 * Models the inline data of CustomData as three nested lists. DataRows holds DataRow lists, each
 * DataRow holds DataCell lists, and each DataCell holds DataValue name and value pairs. Reading
 * goes down the same levels: each list constructor collects only children with its expected
 * element name until its own end tag, and hands each child to that child type's constructor.
 * Writing walks the same nesting in list order. For example, one row with two cells of one value
 * each writes DataRows, then one DataRow, then two DataCell elements, each containing one
 * DataValue.
 */
namespace BoldReports.RDL.DOM
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Defines the collection of data row.
    /// </summary>
    public class DataRows : List<DataRow>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataRows"/> class.
        /// </summary>
        public DataRows()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataRows"/> class.
        /// </summary>
        /// The serializer.
        public DataRows(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("DataRows"))
            {
                serializer.Read();
                if (serializer.CanIgnore()) continue;

                // Only DataRow children are added; other elements are not kept.
                if (serializer.IsElement("DataRow"))
                {
                    Add(new DataRow(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataRows");

            // An empty list still writes the DataRows tag; CustomData skips calling this when
            // Count is zero.
            foreach (DataRow dataRow in this)
            {
                dataRow.WriteElement(serializer);
            }

            serializer.WriteEndElement();
        }
    }

    /// <summary>
    /// Defines the collection of data cell in a data row.
    /// </summary>
    public class DataRow : List<DataCell>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataRow"/> class.
        /// </summary>
        public DataRow()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataRow"/> class.
        /// </summary>
        /// The serializer.
        public DataRow(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("DataRow"))
            {
                serializer.Read();
                if (serializer.CanIgnore()) continue;
                // Collects DataCell children in document order. A row with no cells gives an empty
                // list.
                if (serializer.IsElement("DataCell"))
                {
                    Add(new DataCell(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataRow");

            // Cells are written in list order, which for a list that was read is the order they
            // appeared in the document.
            foreach (DataCell dataCell in this)
            {
                dataCell.WriteElement(serializer);
            }

            serializer.WriteEndElement();
        }
    }

    /// <summary>
    /// Defines the collection of data values in a data cell.
    /// </summary>
    public class DataCell : List<DataValue>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataCell"/> class.
        /// </summary>
        public DataCell()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataCell"/> class.
        /// </summary>
        /// The serializer.
        public DataCell(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("DataCell"))
            {
                serializer.Read();
                if (serializer.CanIgnore()) continue;
                // Only DataValue children are added to the cell.
                if (serializer.IsElement("DataValue"))
                {
                    Add(new DataValue(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataCell");

            // An empty cell writes an empty DataCell element.
            foreach (DataValue dataValue in this)
            {
                dataValue.WriteElement(serializer);
            }

            serializer.WriteEndElement();
        }
    }
    
    /// <summary>
    /// Defines the individual the data value members in a data cell.
    /// </summary>
    public class DataValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataValue"/> class.
        /// </summary>
        public DataValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataValue"/> class.
        /// </summary>
        /// The serializer.
        public DataValue(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("DataValue"))
            {
                serializer.Read();
                if (serializer.CanIgnore()) continue;

                // When Name or Value occurs more than once, the last one read wins.
                if (serializer.IsValueElement("Name"))
                {
                    Name = serializer.ReadValueElementValue();
                }
                else if (serializer.IsValueElement("Value"))
                {
                    Value = serializer.ReadValueElementValue();
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataValue");

            // Empty strings are treated as missing. A value that was an empty string is written
            // with no Value child at all, so on the next read it comes back as null.
            if (!string.IsNullOrEmpty(Name))
            {
                serializer.WriteElementString("Name", Name);
            }

            if (!string.IsNullOrEmpty(Value))
            {
                serializer.WriteElementString("Value", Value);
            }

            serializer.WriteEndElement();
        } 

        /// <summary>
        /// Gets or sets the name of the data value member.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of the data value member.
        /// </summary>
        public string Value { get; set; }
    }
}
