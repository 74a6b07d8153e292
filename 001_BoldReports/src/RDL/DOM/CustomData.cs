/*
 * Reads and writes a CustomData element: the data set name, filters, sort expressions, the column
 * and row hierarchies, and the inline data rows. Each child element is handed to the constructor
 * of its own type, and the outer loop then moves on with Read. WriteElement emits the children in
 * a fixed order and leaves out parts that are null or empty. As a result, reading a document and
 * writing it back drops empty collections and empty names.
 */
namespace BoldReports.RDL.DOM
{
    using System.Xml.Serialization;


    /// <summary>
    /// Defines a Tablix, Chart, or GaugePanel report item that is a data-bound list of dynamically created members.
    /// </summary>
    public class CustomData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomData"/> class.
        /// </summary>
        public CustomData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomData"/> class.
        /// </summary>
        /// Serializer.
        public CustomData(ReportSerializer serializer)
        {
            // The three collections start empty, so callers can use them even when the element has
            // no Filters, SortExpressions or DataRows child. A matching child read later replaces
            // them.
            Filters = new Filters();
            SortExpressions = new SortExpressions();
            DataRows = new DataRows();
            while (!serializer.IsEndElement("CustomData"))
            {
                // The current node is tested before Read, so the first pass sees the CustomData
                // start tag itself, which matches no branch.
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("DataSetName"))
                    {
                        DataSetName = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsElement("Filters"))
                    {
                        Filters = new Filters(serializer);
                    }
                    else if (serializer.IsElement("SortExpressions"))
                    {
                        SortExpressions = new SortExpressions(serializer);
                    }
                    else if (serializer.IsElement("DataColumnHierarchy"))
                    {
                        DataColumnHierarchy = new DataColumnHierarchy(serializer);
                    }
                    else if (serializer.IsElement("DataRowHierarchy"))
                    {
                        DataRowHierarchy = new DataRowHierarchy(serializer);
                    }
                    else if (serializer.IsElement("DataRows"))
                    {
                        DataRows = new DataRows(serializer);
                    }
                }

                // Moves forward one node after each test, so the next pass tests the node after
                // the one just handled.
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("CustomData");

            // Null and empty names are both left out.
            if (!string.IsNullOrEmpty(DataSetName))
            {
                serializer.WriteElementString("DataSetName", DataSetName);
            }

            // Because of the Count check, an empty collection writes no element at all, the same
            // as null.
            if (Filters != null && Filters.Count > 0)
            {
                Filters.WriteElement(serializer);
            }

            if (SortExpressions != null && SortExpressions.Count > 0)
            {
                SortExpressions.WriteElement(serializer);
            }

            // The property is typed DataHierarchy, whose WriteBaseElement writes only the members,
            // so the DataColumnHierarchy wrapper tag is written here. A plain DataHierarchy
            // assigned to this property still comes out under this tag.
            if (DataColumnHierarchy != null)
            {
                serializer.WriteStartElement("DataColumnHierarchy");
                DataColumnHierarchy.WriteBaseElement(serializer);
                serializer.WriteEndElement();
            }

            // Same as the column hierarchy: the wrapper is written here around the base members.
            if (DataRowHierarchy != null)
            {
                serializer.WriteStartElement("DataRowHierarchy");
                DataRowHierarchy.WriteBaseElement(serializer);
                serializer.WriteEndElement();
            }

            // Data rows are written last, after both hierarchies.
            if (DataRows != null && DataRows.Count > 0)
            {
                DataRows.WriteElement(serializer);
            }

            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the Name of the dataset specified.
        /// </summary>
        public string DataSetName { get; set; }

        /// <summary>
        /// Gets or sets the collection of RDL filter.
        /// </summary>
        public Filters Filters { get; set; }

        /// <summary>
        /// Gets or sets the collection of RDL Sort Expressions.
        /// </summary>
        public SortExpressions SortExpressions { get; set; }

        /// <summary>
        /// Gets or sets the hierarchy of data column.
        /// </summary>
        public DataHierarchy DataColumnHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the hierarchy of data row.
        /// </summary>
        public DataHierarchy DataRowHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the collection of RDL data row.
        /// </summary>
        [XmlArrayItem("DataRow")]
        [XmlArrayItem("DataCell", typeof(DataCell), NestingLevel = 1)]
        public DataRows DataRows { get; set; }
    }
}
